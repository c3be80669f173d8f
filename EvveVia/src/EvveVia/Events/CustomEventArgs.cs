/*
 * Event arguments carrying one or more values. Object returns the first value and throws
 * ArgumentNullException when the array is null or empty, for example after the params constructor
 * was called with no arguments.
 */
using System;

namespace EvveVia.Events
{
    public class CustomEventArgs<Tobj> : EventArgs
    {
        public CustomEventArgs(Tobj result)
        {
            Objects = new Tobj[1] { result };
        }

        public CustomEventArgs(params Tobj[] result)
        {
            Objects = result;
        }

        private CustomEventArgs() { }


        public Tobj Object
        {
            get
            {
                if (Objects == null || Objects.Length <= 0)
                    throw new ArgumentNullException();

                return this.Objects[0];
            }
        }

        public Tobj[] Objects { get; private set; }

    }
}
