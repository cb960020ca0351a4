// Stand-in for the host program's cyclic reads: on a WinForms timer, each job copies the device's
// values (the online object's) of its identifiers into its object and calls its callback.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;

namespace Siemens.Automation.Pdm.Common.EddAccess.VariableInfo
{
    public sealed class VariableInfoItem
    {
        public uint EddObject { get; set; }

        public List<string> Identifiers { get; } = new List<string>();
    }

    /// <summary>Identifiers of variables, grouped by the object they belong to.</summary>
    public sealed class VariableInfoContainer
    {
        internal readonly List<VariableInfoItem> Items = new List<VariableInfoItem>();

        public void AddIdentifier(uint hEddObject, string sIdentifier)
        {
            var info = GetVariableInfo(hEddObject);
            if(info == null)
            {
                info = new VariableInfoItem { EddObject = hEddObject };
                Items.Add(info);
            }
            info.Identifiers.Add(sIdentifier);
        }

        public VariableInfoItem GetVariableInfo(uint hEddObject)
        {
            return Items.FirstOrDefault(i => i.EddObject == hEddObject);
        }
    }
}

namespace Siemens.Automation.Pdm.Common.EddAccess
{
    public delegate void CyclicReadDelegate(uint hEDDObject, ulong jobID);

    public enum OwnerType
    {
        EddDialog,
    }

    public sealed class OwnerInfo
    {
        public OwnerInfo(OwnerType type, ulong id)
        {
            Type = type;
            Id = id;
        }

        public OwnerType Type { get; }

        public ulong Id { get; }

        public override bool Equals(object obj)
        {
            return obj is OwnerInfo other && other.Type == Type && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ (int)Type;
        }
    }

    public sealed class StartReadHandler
    {
        private sealed class Job
        {
            public ulong Id;
            public uint EddObject;
            public OwnerInfo Owner;
            public VariableInfoContainer Variables;
            public CyclicReadDelegate Callback;
            public System.Windows.Forms.Timer Timer;
        }

        private static readonly StartReadHandler s_Instance = new StartReadHandler();
        private readonly List<Job> m_Jobs = new List<Job>();
        private ulong m_NextJob = 1;

        public static StartReadHandler GetInstance()
        {
            return s_Instance;
        }

        /// <summary>Starts a job on the calling thread's message loop, every cycle seconds.</summary>
        public void AddStartCyclicRead(uint hEddObject, VariableInfoContainer variables, OwnerInfo owner, CyclicReadDelegate callback, int cycle, ref ulong jobID)
        {
            var job = new Job { EddObject = hEddObject, Owner = owner, Variables = variables, Callback = callback };
            lock(m_Jobs)
            {
                job.Id = m_NextJob++;
                m_Jobs.Add(job);
            }
            job.Timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, cycle) * 1000 };
            job.Timer.Tick += (sender, e) => Read(job);
            job.Timer.Start();
            jobID = job.Id;
        }

        public void AddStopCyclicRead(uint hEddObject, OwnerInfo owner, ulong jobID)
        {
            Job job;
            lock(m_Jobs)
            {
                job = m_Jobs.FirstOrDefault(j => j.Id == jobID && j.EddObject == hEddObject && Equals(j.Owner, owner));
                m_Jobs.Remove(job);
            }
            job?.Timer.Dispose();
        }

        /// <summary>True while a job still reads into the object.</summary>
        public bool PrepareDeleteObject(uint hEddObject)
        {
            lock(m_Jobs)
            {
                return m_Jobs.Any(j => j.EddObject == hEddObject);
            }
        }

        public bool AllFormJobsClosed(OwnerInfo owner)
        {
            lock(m_Jobs)
            {
                return !m_Jobs.Any(j => Equals(j.Owner, owner));
            }
        }

        private static void Read(Job job)
        {
            foreach(var info in job.Variables.Items)
            {
                uint hOnline = 0;
                CEddOMApiWrapper.EDD_GetOnlineObject(info.EddObject, ref hOnline);
                foreach(var identifier in info.Identifiers)
                {
                    object value = null;
                    if(CEddOMApiWrapper.EDD_GetAttribute(hOnline, identifier, ref value) >= 0)
                    {
                        CEddOMApiWrapper.EDD_SetAttribute(info.EddObject, identifier, value);
                    }
                }
            }
            job.Callback?.Invoke(job.EddObject, job.Id);
        }
    }
}
