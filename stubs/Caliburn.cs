// Stand-in for Caliburn 1.x (Caliburn.Core and Caliburn.PresentationFramework), which no
// package registry serves: only the members that the wizard calls.
using System;
using System.ComponentModel;
using System.Threading;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    public class Presenter : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName { get; set; }

        public virtual void Initialize()
        {
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        public virtual void Shutdown()
        {
        }

        /// <summary>
        /// Raises PropertyChanged; an empty name means all properties.
        /// </summary>
        public void NotifyOfPropertyChange(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace Caliburn.PresentationFramework.Actions
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AsyncActionAttribute : Attribute
    {
        public bool BlockInteraction { get; set; }
    }
}

namespace Caliburn.Core.Metadata
{
    /// <summary>
    /// Marks a class to be created anew on each request, registered as the service it names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PerRequestAttribute : Attribute
    {
        public PerRequestAttribute(Type service)
        {
            Service = service;
        }

        public Type Service { get; private set; }
    }
}

namespace Caliburn.Core.Invocation
{
    public static class Execute
    {
        /// <summary>
        /// The UI thread's context, handed in by the program's start.
        /// </summary>
        public static SynchronizationContext UIContext { get; set; }

        public static void OnUIThread(Action action)
        {
            if (UIContext == null)
            {
                throw new NotSupportedException("No UI thread context was handed to Execute.");
            }

            UIContext.Post(state => action(), null);
        }
    }
}
