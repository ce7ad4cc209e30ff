/*
 * Declares an attribute that stores a single integer, fixed at construction and read through
 * Value.
 */
namespace WelnoVo.Common.CustomAttributes
{
    public class ClientNoteSortOrder : System.Attribute
    {
        public int Value { get; private set; }

        public ClientNoteSortOrder(int theValue)
        {
            Value = theValue;
        }
    }
}
