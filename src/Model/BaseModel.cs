/*
 * Supplies change notification, a reflection-based copy from another T, a text dump of the
 * properties marked PropertyDisplayName, and a small delegate-backed command. T is expected to be
 * the deriving class itself, because the reflected properties of T are read and written on this
 * instance.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using WelnoVo.Common.CustomAttributes;

namespace WelnoVo.Model {
    public class BaseModel<T> : INotifyPropertyChanged where T : INotifyPropertyChanged, new() {

        public BaseModel() { }

        public BaseModel(T theModel) {
            SetProperties(theModel);
        }

        private void SetProperties(T theModel) {

            // A null source becomes a new T, so every copied property takes that instance's
            // default value.
            if (theModel == null)
                theModel = new T();

            foreach (var prop in typeof(T)
                .GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList()) {

                if (prop.CanRead && prop.CanWrite) {

                    var o = prop.GetValue(theModel);
                    var n = prop.GetValue(this);

                    if (!object.Equals(o, n))
                        prop.SetValue(this, o);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Equality is by reference, and GetHashCode keeps object's hash, so the two agree.
        /// NonHashEquals compares the ToString text instead and needs a non-null argument.
        /// </summary>
        public override bool Equals(object obj) {

            return ReferenceEquals(this, obj);
        }

        public bool NonHashEquals(object obj) {

            return ToString().Equals(obj.ToString());
        }

        public override int GetHashCode() {

            return base.GetHashCode();
        }

        protected virtual bool HasChanges() => false;

        public override string ToString() {

            var sb = new StringBuilder();
            var propInfo = typeof(T).GetProperties().Where(x => x.CanRead && x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(PropertyDisplayName).ToString()))).ToList();

            foreach (var p in propInfo) {

                if (p.CanRead) {

                    var val = p.GetValue(this);

                    // Properties named pin or password, in any letter case, print masked, so an
                    // entry reads like " Pin [******]".
                    if (p.Name.ToLower().Equals("pin"))
                        val = "******";
                    else if (p.Name.ToLower().Equals("password"))
                        val = "********";

                    sb.Append(string.Format(" {0} [{1}]", p.Name, val));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// A command that can always execute and passes its parameter, cast to Ti, to the stored
        /// action. When built without an action, Execute does nothing.
        /// </summary>
        protected class Updater<Ti> : ICommand {

            private Action<Ti> myAction;

            public Updater() { }

            public Updater(Action<Ti> theAction) {
                myAction = theAction;
            }

            public bool CanExecute(object parameter) => true;

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter) {

                myAction?.Invoke((Ti)parameter);
            }
        }
    }
}
