/*
 * Holds a client type's numeric ID and description, plus a checked flag marked with a custom
 * attribute.
 */
using WelnoVo.Common.CustomAttributes;

namespace WelnoVo.Model
{
    public class ClientTypeModel
    {
        public int ClientTypeID { get; set; }
        public string Description { get; set; }
        [ColumnHeaderIgnore]
        public bool IsChecked { get; set; }
    }
}
