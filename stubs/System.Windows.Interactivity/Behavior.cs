// Stand-in for System.Windows.Interactivity.Behavior<T> of the Blend SDK: a behaviour attached to
// one element, told when it is attached and detached.
namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        /// <summary>The element the behaviour is attached to, null while detached.</summary>
        protected T AssociatedObject { get; private set; }

        /// <summary>Attaches the behaviour to the element and calls OnAttached.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        /// <summary>Calls OnDetaching and detaches the behaviour from its element.</summary>
        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
