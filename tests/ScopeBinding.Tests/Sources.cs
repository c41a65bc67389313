/*
 * Source types for the scope tests. They cover an interface graph with a nested address, an
 * Account deriving from MarshalByRefObject, and a plain Book whose only property is virtual; each
 * one is a kind of source that CreateSource accepts or refuses.
 */
using System;

namespace OX.Strongbind.Tests
{
    public interface IAddress
    {
        string City { get; }
    }

    public interface ICustomer
    {
        string Name { get; }
        int Age { get; }
        /// <summary>
        /// Lets a single proxy read follow a two-step path, Address.City.
        /// </summary>
        IAddress Address { get; }
    }

    public class Address : IAddress
    {
        public string City { get; set; }
    }

    public class Customer : ICustomer
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public IAddress Address { get; set; }
    }

    public class Account : MarshalByRefObject
    {
        public string Owner { get; set; }
        public bool Active { get; set; }
    }

    public class Book
    {
        public virtual string Title { get; set; }
    }
}
