using System;

namespace PELSANIA.RALSAVEL.Administrator
{
    /// <summary>
    /// Serializable lets these errors cross AppDomain or remoting boundaries; only the message
    /// constructor exists, so deserializing needs no extra state.
    /// </summary>
    [Serializable]
    public class RalsavelAdminException : Exception
    {
        public RalsavelAdminException(string message)
            : base(message) { }

    }

    /// <summary>
    /// Derives from RalsavelAdminException, so a catch for the base type also catches critical
    /// errors.
    /// </summary>
    [Serializable]
    public class RalsavelAdminCriticalException : RalsavelAdminException
    {
        public RalsavelAdminCriticalException(string message) : base(message) { }
    }

    /// <summary>
    /// Błąd braku zalogowania do konkretnego modułu
    /// </summary>
    [Serializable]
    public class RalsavelAdminNotLoggedInException : RalsavelAdminException
    {
        public RalsavelAdminNotLoggedInException(string message) : base(message) { }
    }
}
