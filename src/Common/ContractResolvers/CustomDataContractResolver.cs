/*
 * Makes Json.NET write and read every DateTime as text in the pattern year-month-day
 * hour:minute:second by attaching an IsoDateTimeConverter to that type's contract; other types
 * keep their default contract.
 */
using System;
using System.Resources;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace WelnoVo.Common.ContractResolvers
{
    public class CustomDataContractResolver : DefaultContractResolver
    {
        protected override JsonContract CreateContract(Type objectType)
        {
            JsonContract contract = base.CreateContract(objectType);

            // Only the exact DateTime type matches, so DateTime? is a different Type and keeps
            // default handling.
            if (objectType.Equals(typeof(DateTime)))
            {
                contract.Converter = new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" };
                return contract;
            }

            return contract;
        }
    }
}
