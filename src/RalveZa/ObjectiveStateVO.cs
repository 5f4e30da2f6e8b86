/*
 * Saved progress and state value for one objective, keyed by objective_id.
 */
namespace RalveZa {
    public class ObjectiveStateVO
    {
        public string objective_id;
        public int progress;
        public int state;
    }
}
