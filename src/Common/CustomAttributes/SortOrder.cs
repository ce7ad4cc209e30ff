/*
 * Provides an attribute carrying one integer, set only by its constructor.
 */
namespace WelnoVo.Common.CustomAttributes
{
    public class SortOrder : System.Attribute
    {
        public int Value { get; private set; }

        public SortOrder(int theValue)
        {
            Value = theValue;
        }
    }
}
