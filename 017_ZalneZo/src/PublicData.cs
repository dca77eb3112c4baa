/*
 * Holds process-wide settings and a one-shot JSON hand-off through a lazily created singleton.
 * SetProcessData stores a raw string under the writer lock. GetProcessData deserializes it into
 * the requested type under the reader lock and then clears it, so each stored value is read at
 * most once.
 */
namespace ZalneZo
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public partial class PublicData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ZalneZo.RobotInitData acm;
        private ReaderWriterLock _lock;
        private static PublicData publicData;
        public bool IsDebug;
        public string sn;
        public string serverurl;
        public string operatortb;
        public string lng;
        public int leavingmessagecount;
        public int issuccessopenfunction;
        public string isadmin;
        public int totalDataCount;
        private string _processData;
        public string UserPurview_new;
        public string MainAppVersion;
        public string LRDataName;
        public string APPName;

        /// <summary>
        /// Private, so instances come only from Instance or from an object passed to its setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PublicData()
        {
            IsDebug = false;
            _lock = new ReaderWriterLock();
            sn = "";
            leavingmessagecount = 0;
            issuccessopenfunction = 0;
            totalDataCount = 0;
            _processData = null;
            MainAppVersion = "";
            LRDataName = "";
            APPName = "";
        }
        
        public ZalneZo.RobotInitData InitData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.acm;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.acm = value;
            }
        }

        public static PublicData Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Created on first read. The setter can replace the instance, and assigning null
                // makes the next read create a fresh default one.
                if (publicData == null)
                {
                    publicData = new PublicData();
                }
                return publicData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                publicData = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T GetProcessData<T>() where T: class
        {
            try
            {
                // A timeout of -1 waits indefinitely for the reader lock.
                _lock.AcquireReaderLock(-1);
                // Any failure, such as malformed JSON, lands in the catch and returns null, the
                // default for a class T.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(_processData);
            }
            catch (Exception)
            {
                return default(T);
            }
            finally
            {
                // Clearing here runs whether or not deserialization succeeded, so a second call
                // without a new SetProcessData has nothing to read.
                _processData = null;
                _lock.ReleaseReaderLock();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetProcessData(string data)
        {
            try
            {
                try
                {
                    _lock.AcquireWriterLock(-1);
                    // Overwrites any value not yet consumed. Exceptions here are swallowed, so
                    // callers get no signal of failure.
                    _processData = data;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
        }
    }
}
