/*
 * Request asking the server to delete match match_id, answered with a MatchResponseVO.
 */
namespace RalveZa
{
    public class DeleteMatchRequestVO : NetworkRequestVO<MatchResponseVO>
    {
        public string match_id;

        public DeleteMatchRequestVO(string matchId)
            : base("match/delete")
        {
            match_id = matchId;
        }
    }
}
