/*
 * Holds one log string marked as compressed for serialization; the parameterless constructor
 * leaves Log null and the other stores the given string unchanged.
 */
using System;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable()]
    public class CompressedLogEntity
    {
        public CompressedLogEntity()
        {
            _log = null;
        }

        public CompressedLogEntity(string compressedLog)
        {
            _log = compressedLog;
        }

        private string _log;
        public string Log
        {
            get { return _log; }
            set { _log = value; }
        }
    }
}
