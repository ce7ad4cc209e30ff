/*
 * Serializable pair of an event type ID and its description.
 */
using System;

namespace WelnoVo.Model
{
    [Serializable]
    public class EventTypeModel
    {
        public int EventTypeID { get; set; }
        public string Description { get; set; }
    }
}
