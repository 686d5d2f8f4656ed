/*
 * Base for pluggable device modules: subclasses supply the name, description, version, Guid,
 * accuracy values and configuration component, while this class holds the connection and a
 * byte-to-text table of history record types. ToString returns the class name, so any control that
 * displays the object shows that name.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace RDTShared
{
    public abstract class ADeviceClass : IDeviceClass
    {
        public abstract string DeviceClassName { get; }

        /// <summary>
        /// Description can use any markup language acceptable for branded web browser control (HTML for example).
        /// </summary>
        public abstract string Description { get; }

        public abstract Version Version { get; }

        public abstract Guid Guid { get; }

        public abstract byte DoseAccuracy { get; }

        public abstract byte DoseRateAccuracy { get; }

        public abstract IConfigureDevice ConfigurationComponent { get; }

        public IDeviceConnection DeviceConnection { get; set; }

        /// <summary>
        /// Contains module specific history records.
        /// </summary>
        public Dictionary<byte, string> HistoryRecordTypes
        {
            get
            {
                return _historyRecordTypes;
            }
        }

        /// <summary>
        /// The property returns this same instance and has no setter, so callers read or fill the
        /// table in place instead of replacing it.
        /// </summary>
        private readonly Dictionary<byte, string> _historyRecordTypes =  new Dictionary<byte, string>();

        /// <summary>
        /// Hashes the UTF-8 bytes of name with MD5 and uses the 16-byte digest as the Guid, so
        /// equal names give equal Guids on every run.
        /// </summary>
        protected static Guid GET_GUID(string name)
        {
            var cryptoProcessor = new MD5CryptoServiceProvider();

            return new Guid(cryptoProcessor.ComputeHash(Encoding.UTF8.GetBytes(name)));
        }

        public override string ToString()
        {
            return DeviceClassName;
        }
    }
}
