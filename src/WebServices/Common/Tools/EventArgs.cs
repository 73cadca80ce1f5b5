/*
 * Generic event arguments that carry one or two typed values, set only at construction; the
 * two-value form extends the one-value form.
 */
namespace IXVEVO.WebServices.Common.Tools
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    public class EventArgs<T1, T2> : EventArgs<T1>
    {
        public EventArgs(T1 value, T2 value2) : base(value)
        {
            Value2 = value2;
        }

        public T2 Value2 { get; private set; }
    }
}
