/*
 * Argument object carrying a per-item callback: Visit raises VisitItem for each item passed in and
 * does nothing while no handler is attached, as after the parameterless constructor, which
 * subscribes null; UseDoubleThreadedMethod starts true.
 */
using System;

namespace Quasaren.Core.Business.Models.Args
{
    public class BaseVisitorArgs<tObject> : BaseArgs
    {
        public BaseVisitorArgs()
            : this(null)
        {
        }


        public BaseVisitorArgs(Action<tObject> visitItem)
        {
            VisitItem += visitItem;
            this.UseDoubleThreadedMethod = true;
        }


        public event Action<tObject> VisitItem;

        private bool mUseDoubleThreadedMethod;
        public bool UseDoubleThreadedMethod
        {
            get { return mUseDoubleThreadedMethod; }
            set { mUseDoubleThreadedMethod = value; }
        }

        public void Visit(tObject item)
        {
            if (VisitItem != null)
            {
                VisitItem(item);
            }
        }

    }
}
