/*
 * Process-wide singleton, created on first use through Lazy. Each call returns a new result
 * object, typed by its interface so callers don't depend on the concrete classes.
 */
using System;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Common.ResultObjects;

namespace WelnoVo.Common.Factories
{
    /// <summary>
    ///     Creates the result objects that the popups hand back, each starting with no change
    /// </summary>
    public class CommonFactory
    {
        /// <summary>
        /// Lazy's default mode is thread-safe, so concurrent first calls still get one instance.
        /// </summary>
        private static readonly Lazy<CommonFactory> myInstance = new Lazy<CommonFactory>(() => new CommonFactory());
        public static CommonFactory Instance => myInstance.Value;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private CommonFactory() { }

        public IClientCheckInResult CreateClientCheckInResult() => new ClientCheckInResult();

        public IClientNoteResult CreateClientNoteResult() => new ClientNoteResult();

        public IClientMessageResult CreateClientMessageResult() => new ClientMessageResult();

        public ITrespassedClientResult CreateTrespassedClientResult() => new TrespassedClientResult();

        public IClientVerbalWarningResult CreateClientVerbalWarningResult() => new ClientVerbalWarningResult();

        public IBannedClientResult CreateBannedClientResult() => new BannedClientResult();

        public IResult<T> CreateResultObject<T>() => new Result<T>();
    }
}
