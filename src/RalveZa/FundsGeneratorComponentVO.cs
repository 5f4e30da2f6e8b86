/*
 * Defines the funds generator component. The VO holds an integer funds amount read from data.
 * CreateComponentModel builds the model, which copies that amount once, at construction, into a
 * property only it can set, so later edits to the VO do not reach it.
 */
namespace RalveZa
{
    public class FundsGeneratorComponentModel : ActionComponentModel
    {
        public FundsGeneratorComponentModel(FundsGeneratorComponentVO vo) : base(vo)
        {
            funds = vo.funds;
        }

        public int funds { get; private set; }
    }

    public class FundsGeneratorComponentVO : ActionComponentVO
    {
        public int funds;

        public FundsGeneratorComponentVO()
        {
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new FundsGeneratorComponentModel(this);
        }
    }
}
