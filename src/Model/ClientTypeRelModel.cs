/*
 * Pairs one client type ID with one client ID.
 */
namespace WelnoVo.Model
{
    public class ClientTypeRelModel
    {
        public int ClientTypeID { get; set; }
        public int ClientID { get; set; }
    }
}
