using System;
using System.Windows.Forms;

namespace OX.Strongbind
{
    /// <summary>
    /// The source half of a binding, returned by BindingScope.Bind. To() takes the target half and adds
    /// the binding to the target control.
    /// </summary>
    public class PartialBinding
    {
        private readonly IBindingPairProvider provider;
        private readonly BindingPair source;

        public PartialBinding(IBindingPairProvider provider)
        {
            this.provider = provider;
            // Taken at once, since the next read on a proxy overwrites it.
            this.source = provider.GetBindingPair();
        }

        /// <summary>
        /// Expects to receive the result of a property getter invoked on a target proxy.
        /// </summary>
        /// <param name="propertyValue"></param>
        public void To(object propertyValue)
        {
            BindingPair target = this.provider.GetBindingPair();
            if (this.source == null)
                throw new InvalidOperationException("The source value was not read from a proxy of this binding scope");
            if (target == null)
                throw new InvalidOperationException("The target value was not read from a proxy of this binding scope");
            ((IBindableComponent)target.Instance).DataBindings.Add(target.Property, this.source.Instance, this.source.Property);
        }
    }
}
