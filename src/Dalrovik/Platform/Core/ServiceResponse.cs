/*
 * Lets a coroutine wait on an asynchronous service call. The service hands out a ServiceResponse,
 * which stays not Done until Fulfill sets its code, and for the two-parameter form its value, or
 * until Kill ends it. When native code must carry the call, a ServiceResponseHandle pins itself
 * with a GCHandle and passes the IntPtr out. The pointer later leads back to the handle so the
 * response can be fulfilled. A static set of live pointers makes a stale or unknown pointer map to
 * null and makes sure each handle is freed once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dalrovik.Platform.Core
{
    /// <summary>
    /// The answer to a service call: pending until fulfilled. A coroutine that yields it waits for it.
    /// </summary>
    public class ServiceResponse<TCode> : Guts.Coroutines.IRoutine
    {
        /// <summary>
        /// Killed and fulfilled are kept apart: Done is true for either, but a killed response
        /// keeps Code at -1 and its default Value.
        /// </summary>
        private bool fulfilled = false;
        private bool killed = false;

        public ServiceResponse()
        {
            // -1 is Invalid in every response code, the unset result.
            Code = (TCode)Enum.ToObject(typeof(TCode), -1);
        }

        public TCode Code { get; private set; }

        public bool Done
        {
            get { return killed || fulfilled; }
        }

        public void Kill()
        {
            killed = true;
        }

        public void Step()
        {
            // nothing to do: the service fulfils the response
        }

        /// <summary>
        /// Internal, so only this assembly fulfils responses; a second call overwrites Code and
        /// leaves Done true.
        /// </summary>
        internal void Fulfill(TCode code)
        {
            Code = code;
            fulfilled = true;
        }
    }

    public class ServiceResponse<TCode, TValue> : ServiceResponse<TCode>
    {
        public TValue Value { get; private set; }

        /// <summary>
        /// Value is stored before the base Fulfill marks the response done, so a waiter that sees
        /// Done also finds the value set.
        /// </summary>
        internal void Fulfill(TCode code, TValue value)
        {
            Value = value;
            Fulfill(code);
        }
    }

    /// <summary>
    /// Holds a response while native code carries it as an IntPtr; fulfilling frees the handle.
    /// </summary>
    public class ServiceResponseHandle<TCode>
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so handles with different
        /// TCode keep separate sets; the value-carrying subclass shares the set of its TCode. Every
        /// access takes the lock because handles can be created and fulfilled from more than one
        /// thread.
        /// </summary>
        private static HashSet<IntPtr> live = new HashSet<IntPtr>();

        private GCHandle handle;

        public ServiceResponseHandle() : this(new ServiceResponse<TCode>())
        {
        }

        protected ServiceResponseHandle(ServiceResponse<TCode> response)
        {
            ServiceResponse = response;
            // The GCHandle keeps this object reachable while native code holds only the IntPtr.
            handle = GCHandle.Alloc(this);
            lock (live)
            {
                live.Add(GCHandleAsIntPtr);
            }
        }

        public ServiceResponse<TCode> ServiceResponse { get; private set; }

        public IntPtr GCHandleAsIntPtr
        {
            get { return GCHandle.ToIntPtr(handle); }
        }

        public void Fulfill(TCode code)
        {
            // Release runs first, so the pointer is no longer live by the time a waiter sees Done;
            // a second Fulfill finds the pointer gone and frees nothing, though it still updates
            // the response.
            Release();
            ServiceResponse.Fulfill(code);
        }

        protected void Release()
        {
            lock (live)
            {
                // Remove returns true only for the first call, so Free runs at most once per
                // handle.
                if (live.Remove(GCHandleAsIntPtr))
                {
                    handle.Free();
                }
            }
        }

        /// <summary>
        /// Null for a zero, freed or foreign handle.
        /// </summary>
        public static ServiceResponseHandle<TCode> ServiceResponseHandleFromIntPtr(IntPtr ptr)
        {
            lock (live)
            {
                if (!live.Contains(ptr))
                {
                    return null;
                }
            }

            // Only the membership test is locked; the as cast yields null when the handle's target
            // is some other type.
            return GCHandle.FromIntPtr(ptr).Target as ServiceResponseHandle<TCode>;
        }
    }

    public class ServiceResponseHandle<TCode, TValue> : ServiceResponseHandle<TCode>
    {
        public ServiceResponseHandle() : base(new ServiceResponse<TCode, TValue>())
        {
        }

        public new ServiceResponse<TCode, TValue> ServiceResponse
        {
            get { return (ServiceResponse<TCode, TValue>)base.ServiceResponse; }
        }

        public void Fulfill(TCode code, TValue value)
        {
            Release();
            ServiceResponse.Fulfill(code, value);
        }

        public new static ServiceResponseHandle<TCode, TValue> ServiceResponseHandleFromIntPtr(IntPtr ptr)
        {
            // A second as cast after the base lookup, so a handle created without a value type
            // also comes back as null here.
            return ServiceResponseHandle<TCode>.ServiceResponseHandleFromIntPtr(ptr) as ServiceResponseHandle<TCode, TValue>;
        }
    }
}
