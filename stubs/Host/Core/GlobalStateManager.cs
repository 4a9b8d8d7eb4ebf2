// Stand-in for torneTec.GlobalStateManagerInternalLib5 (the host's global state manager): keeps state values and
// tells the advised sinks before, during and after a change; the stand-in host sets states with SetGlobalState.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace torneTec.GlobalStateManagerInternalLib5
{
    public enum GSM_States
    {
        DesktopOperationLock = 1
    }

    public enum GSM_Priorities
    {
        Forest = 1
    }

    [Guid("3c1f6a52-8d0e-4b7a-9f21-5e6d4c3b2a10")]
    public interface _GlobalStateManager
    {
        void GetGlobalState(int stateId, out int globalState);
    }

    public interface IGlobalStateCCPoint
    {
        void AdviseForState(ref Guid iid, object sink, int stateId, int priority, out int cookie);
        void UnadviseState(int cookie);
    }

    [Guid("7a2e9d41-0b6c-4f58-a3e7-1d9c8b5f4e22")]
    public interface IGlobalStateDataSinkEx
    {
        void OnPreStateChange(int StateID, int NewValue, int OldValue, object Param1, object Param2, object Param3, out int lSuccessState);
        void OnStateChange(int StateID, int NewValue, int OldValue, object Param1, object Param2, object Param3, out int lSuccessState);
        void OnPostStateChange(int StateID, int NewValue, int OldValue, object Param1, object Param2, object Param3, out int lSuccessState);
    }

    /// <summary>One state store for the process; the service provider hands out an instance of it.</summary>
    public sealed class GlobalStateManager : _GlobalStateManager, IGlobalStateCCPoint
    {
        private static readonly Dictionary<int, int> s_states = new Dictionary<int, int>();
        private static readonly List<Advice> s_advices = new List<Advice>();
        private static int s_lastCookie;

        public void GetGlobalState(int stateId, out int globalState)
        {
            lock (s_states)
            {
                s_states.TryGetValue(stateId, out globalState);
            }
        }

        public void AdviseForState(ref Guid iid, object sink, int stateId, int priority, out int cookie)
        {
            IGlobalStateDataSinkEx dataSink = sink as IGlobalStateDataSinkEx;
            if (dataSink == null || iid != typeof(IGlobalStateDataSinkEx).GUID)
            {
                throw new ArgumentException("The sink does not implement the requested interface.");
            }
            lock (s_states)
            {
                cookie = ++s_lastCookie;
                s_advices.Add(new Advice { Cookie = cookie, Sink = dataSink, StateId = stateId, Priority = priority });
                s_advices.Sort((a, b) => b.Priority.CompareTo(a.Priority));
            }
        }

        public void UnadviseState(int cookie)
        {
            lock (s_states)
            {
                s_advices.RemoveAll(a => a.Cookie == cookie);
            }
        }

        /// <summary>
        /// Sets a state: every sink advised for it gets OnPreStateChange (a non-zero result vetoes the change),
        /// then OnStateChange and OnPostStateChange. Returns false when vetoed, true otherwise.
        /// </summary>
        public static bool SetGlobalState(int stateId, int value)
        {
            int oldValue;
            List<Advice> sinks;
            lock (s_states)
            {
                s_states.TryGetValue(stateId, out oldValue);
                sinks = s_advices.FindAll(a => a.StateId == stateId);
            }
            int result;
            foreach (Advice advice in sinks)
            {
                advice.Sink.OnPreStateChange(stateId, value, oldValue, null, null, null, out result);
                if (result != 0)
                {
                    return false;
                }
            }
            lock (s_states)
            {
                s_states[stateId] = value;
            }
            foreach (Advice advice in sinks)
            {
                advice.Sink.OnStateChange(stateId, value, oldValue, null, null, null, out result);
            }
            foreach (Advice advice in sinks)
            {
                advice.Sink.OnPostStateChange(stateId, value, oldValue, null, null, null, out result);
            }
            return true;
        }

        private sealed class Advice
        {
            public int Cookie;
            public IGlobalStateDataSinkEx Sink;
            public int StateId;
            public int Priority;
        }
    }
}
