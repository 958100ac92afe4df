/*
 * Argument object that carries a flat trace list into a conversion to a trace entity list; with
 * the parameterless constructor FlatTraces stays null until it is set.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Models.Args;
namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class ConvertFlatTraceListToBaseTraceEntityListArgs : BaseArgs
    {
        public ConvertFlatTraceListToBaseTraceEntityListArgs() : base() { }

        /// <summary>
        /// Only assigns FlatTraces; the base parameterless constructor still runs implicitly first.
        /// </summary>
        public ConvertFlatTraceListToBaseTraceEntityListArgs(BaseFlatTraceEntityList flatTraces)
        {
            FlatTraces = flatTraces;
        }

        private BaseFlatTraceEntityList _flatTraces;
        public BaseFlatTraceEntityList FlatTraces
        {
            get { return _flatTraces; }
            set { _flatTraces = value; }
        }

    }
}
