/*
 * Builds a client note from an activity log entry by copying its public properties through
 * reflection. Both copying constructors gather readable properties not tagged with PropInfoIgnore.
 * They then set each writable one on the new note only when its value differs from what the note
 * already holds. The second constructor first stamps client identity fields and an optional
 * background brush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Media;
using System.Xml.Serialization;

using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;

using Newtonsoft.Json;

namespace WelnoVo.Model
{
    [Serializable]
    public class ClientNoteModel : ClientActivityModel
    {
        #region Constructors
        public ClientNoteModel() : base() { }

        /// <summary>
        /// With a null source the note keeps its defaults; otherwise its property list comes from
        /// ClientNoteModel itself.
        /// </summary>
        public ClientNoteModel(ActivityLogModel theClientNoteModel) : base()
        {
            if (theClientNoteModel != null)
            {
                // PropInfoIgnore is matched by comparing attribute full names, so a tagged
                // property is skipped even when it is readable and writable.
                List<PropertyInfo> Properties = typeof(ClientNoteModel).GetProperties().Where(x => x.CanRead && (x.CustomAttributes.All(y => (Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()) == false)))).ToList();
                foreach (PropertyInfo mypropertyInfo in Properties)
                {
                    if (mypropertyInfo.CanRead == true && mypropertyInfo.CanWrite == true)
                    {
                        var theCopyProperty = mypropertyInfo.GetValue(theClientNoteModel, null);
                        var theValue = mypropertyInfo.GetValue(this, null);
                        // Equal values are left alone, so setters run only for properties that
                        // actually change.
                        if(Equals(theCopyProperty, theValue) == false)
                        {
                            mypropertyInfo.SetValue(this, theCopyProperty);
                        }
                    }
                }
            }
        }

        public ClientNoteModel(ActivityLogModel theClientNoteModelToCopy, ClientModelExtended theClientModel, Brush theBgColor = null) : base()
        {
            if (theClientModel != null)
            {
                FullClientIdentifier = theClientModel.FullClientIdentifier;
                ClientFirstName = theClientModel.FirstName;
                ClientMiddleName = theClientModel.MiddleName;
                ClientLastName = theClientModel.LastName;
                ClientGenderID = theClientModel.GenderID;
                ClientEthnicityID = theClientModel.EthnicityID;
                // Combines ID and full name with one space, e.g. ClientID 42 and FullName "Ann
                // Lee" give "42 Ann Lee".
                ClientIdentifier = $"{theClientModel.ClientID} {theClientModel.FullName}";
                // A null brush leaves BgColor at whatever the base constructor set.
                if(theBgColor != null)
                {
                    BgColor = theBgColor;
                }

                // Without a source entry the copy draws from a new default note, so the loop below
                // still has an object to read.
                if(theClientNoteModelToCopy == null)
                {
                    theClientNoteModelToCopy = new ClientNoteModel();
                }
                // Here the list comes from ActivityLogModel, so only properties that type exposes
                // are copied.
                List<PropertyInfo> Properties = typeof(ActivityLogModel).GetProperties().Where(x => x.CanRead && (x.CustomAttributes.All(y => (Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()) == false)))).ToList();
                foreach (PropertyInfo mypropertyInfo in Properties)
                {
                    if (mypropertyInfo.CanRead == true && mypropertyInfo.CanWrite == true)
                    {
                        var theCopyProperty = mypropertyInfo.GetValue(theClientNoteModelToCopy, null);
                        var theValue = mypropertyInfo.GetValue(this, null);
                        if (Equals(theCopyProperty, theValue) == false)
                        {
                            mypropertyInfo.SetValue(this, theCopyProperty, null);
                        }
                    }
                }
            } 
        }
        #endregion
    }
}
