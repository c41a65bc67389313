namespace OX.Strongbind
{
    /// <summary>
    /// A recorded property read: the real instance behind a proxy and the property path read on it,
    /// e.g. "Name" or "Address.City".
    /// </summary>
    public class BindingPair
    {
        private readonly object instance;
        private readonly string property;

        public BindingPair(object instance, string property)
        {
            this.instance = instance;
            this.property = property;
        }

        public object Instance
        {
            get { return this.instance; }
        }

        public string Property
        {
            get { return this.property; }
        }
    }
}
