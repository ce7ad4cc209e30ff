/*
 * Compares checked-in client records by ClientID only, treating two nulls as equal and one null as
 * unequal, so hash-based collections and LINQ set operations merge clients that share an ID.
 */
using System.Collections.Generic;
using WelnoVo.Model;

namespace WelnoVo.Common.CustomerComperers
{
    public class ClientEqualityComparer : IEqualityComparer<ClientCheckedInModel>
    {
        public bool Equals(ClientCheckedInModel theClientA, ClientCheckedInModel theClientB)
        {
            if (theClientB == null && theClientA == null)
                return true;
            else if (theClientA == null || theClientB == null)
                return false;
            else if (theClientB.ClientID == theClientA.ClientID)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Hashes ClientID alone, so records that Equals matches share a hash.
        /// </summary>
        public int GetHashCode(ClientCheckedInModel theClient)
        {
            return theClient.ClientID.GetHashCode();
        }
    }
}
