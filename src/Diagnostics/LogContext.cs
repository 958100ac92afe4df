/*
 * Holds the id, section name and kind of a logging section. Clone gives a shallow copy, which is
 * independent here because every member is a string or an enum value.
 */
using System;
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Diagnostics
{
    class LogContext : ICloneable
    {
        /// <summary>
        /// Starts with empty strings rather than null, so callers can use both values without null
        /// checks.
        /// </summary>
        public LogContext()
        {
            Id = string.Empty;
            SectionName = string.Empty;
        }
        public LogContext(string id)
            : this()
        {
            Id = id;
        }
        public LogContext(string id, string sectionName, SectionKind kind)
            : this(id)
        {
            SectionName = sectionName;
            Kind = kind;
        }
        public string Id { get; set; }
        public string SectionName { get; set; }
        public SectionKind Kind { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
