// Stand-in for UniRx's Unit: the value of an observable whose events carry no data.
namespace UniRx
{
    public struct Unit
    {
        public override string ToString()
        {
            return "()";
        }
    }
}
