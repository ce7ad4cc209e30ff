/*
 * Event data carrying one ClientModelExtended, which is given either through the constructor or
 * set later; the parameterless constructor leaves it null.
 */
using System;
using WelnoVo.Model;

namespace WelnoVo.Common.CustomEventArgs {
    public class ClientModelEventArgs : EventArgs {
        public ClientModelExtended Client { get; set; }

        public ClientModelEventArgs() { }

        public ClientModelEventArgs(ClientModelExtended client) {
            Client = client;
        }
    }
}
