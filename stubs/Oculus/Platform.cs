// Stand-in for the Oculus Platform SDK (Core, Entitlements, Message, Request, CAPI): no platform
// service here, so the entitlement check answers as for a user without the purchase.
using System;
using UnityEngine;

namespace Oculus.Platform.Models
{
    public class PlatformInitialize { }
}

namespace Oculus.Platform
{
    public static class CAPI
    {
        internal static bool s_Initialized;
        static ulong s_LastRequestId;

        public static bool ovr_UnityInitWrapper(string appId)
        {
            s_Initialized = true;
            return true;
        }

        public static ulong ovr_UnityInitWrapperAsynchronous(string appId)
        {
            s_Initialized = true;
            return NextRequestId();
        }

        internal static ulong NextRequestId() { return ++s_LastRequestId; }
    }

    public static class Core
    {
        public static bool IsInitialized() { return CAPI.s_Initialized; }

        public static void Initialize(string appId = null)
        {
            CAPI.ovr_UnityInitWrapper(appId);
        }
    }

    public class Message
    {
        public delegate void Callback(Message message);

        public ulong RequestID { get; internal set; }
        public bool IsError { get; internal set; }
        public string ErrorMessage { get; internal set; }
    }

    public class Request
    {
        public ulong RequestID { get; protected set; }
        internal Message m_Response;

        public Request(ulong requestID) { RequestID = requestID; }

        /// <summary>The stand-in's answers are known at once, so the callback runs now.</summary>
        public Request OnComplete(Message.Callback callback)
        {
            if (m_Response != null)
                callback(m_Response);
            return this;
        }
    }

    public class Request<T> : Request
    {
        public Request(ulong requestID) : base(requestID) { }
    }

    public static class Entitlements
    {
        /// <summary>For tests only: answer that the user is entitled. Nothing else may set it.</summary>
        public static bool EntitledForTests { get; set; }

        public static Request IsUserEntitledToApplication()
        {
            if (!Core.IsInitialized())
                throw new UnityException("Oculus Platform failed to initialize.");
            var request = new Request(CAPI.NextRequestId());
            request.m_Response = new Message { RequestID = request.RequestID, IsError = !EntitledForTests, ErrorMessage = EntitledForTests ? null : "The user is not entitled to this application." };
            return request;
        }
    }
}
