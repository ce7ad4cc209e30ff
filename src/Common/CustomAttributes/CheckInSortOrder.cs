/*
 * Defines an attribute holding one integer, passed to its constructor and exposed read-only.
 */
namespace WelnoVo.Common.CustomAttributes
{
    public class CheckInSortOrder : System.Attribute
    {
        public int Value { get; private set; }

        public CheckInSortOrder(int theValue)
        {
            Value = theValue;
        }
    }
}
