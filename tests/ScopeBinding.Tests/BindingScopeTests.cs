/*
 * xUnit tests for BindingScope. Each test builds sources and targets inside a scope and declares
 * bindings with Bind(...).To(...). After disposal, the tests inspect the Binding entries on the
 * WinForms controls and sometimes the values they show. The cases cover interface,
 * MarshalByRefObject and plain-class sources, the one-shot GetBindingPair record, refused calls,
 * and scopes that overlap or follow one another.
 */
using System;
using System.Windows.Forms;
using Xunit;

// Every scope registers process-wide IPC channels and an AppDomain.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OX.Strongbind.Tests
{
    public class BindingScopeTests
    {
        /// <summary>
        /// Each call builds a new graph, so tests share no source state; Address is filled because
        /// some tests read the nested path Address.City through the proxy.
        /// </summary>
        private static Customer NewCustomer()
        {
            return new Customer { Name = "Ann", Age = 42, Address = new Address { City = "Oslo" } };
        }

        /// <summary>
        /// Checks the three parts To() passes to DataBindings.Add; Assert.Same proves the data
        /// source is the real object, not its proxy.
        /// </summary>
        private static void AssertBinding(Binding binding, string property, object source, string member)
        {
            Assert.Equal(property, binding.PropertyName);
            Assert.Same(source, binding.DataSource);
            Assert.Equal(member, binding.BindingMemberInfo.BindingMember);
        }

        [Fact]
        public void InterfaceSourceBindsToControls()
        {
            Customer customer = NewCustomer();
            TextBox box = new TextBox();
            TextBox cityBox = new TextBox();
            Label label = new Label();
            using (BindingScope scope = new BindingScope())
            {
                ICustomer s = scope.CreateSource<ICustomer>(customer);
                TextBox t = scope.CreateTarget(box);
                // s.Name is evaluated before Bind runs, so PartialBinding's constructor takes
                // (customer, "Name") at once; t.Text is then read, and To takes (box, "Text").
                scope.Bind(s.Name).To(t.Text);
                TextBox c = scope.CreateTarget(cityBox);
                scope.Bind(s.Address.City).To(c.Text);
                Label l = scope.CreateTarget(label);
                scope.Bind(s.Age).To(l.Text);
            }
            AssertBinding(box.DataBindings[0], "Text", customer, "Name");
            AssertBinding(cityBox.DataBindings[0], "Text", customer, "Address.City");
            AssertBinding(label.DataBindings[0], "Text", customer, "Age");
            // Each control needs its own BindingContext before its binding pushes a value, so the
            // label gets one too.
            box.BindingContext = new BindingContext();
            label.BindingContext = new BindingContext();
            Assert.Equal("Ann", box.Text);
            Assert.Equal("42", label.Text);
        }

        [Fact]
        public void MarshalByRefSourceBindsToControls()
        {
            Account account = new Account { Owner = "Bob", Active = true };
            TextBox box = new TextBox();
            CheckBox check = new CheckBox();
            using (BindingScope scope = new BindingScope())
            {
                Account s = scope.CreateSource(account);
                // The target proxy is created and read inside To's argument, which is still
                // evaluated after Bind has taken the source pair.
                scope.Bind(s.Owner).To(scope.CreateTarget(box).Text);
                scope.Bind(s.Active).To(scope.CreateTarget(check).Checked);
            }
            AssertBinding(box.DataBindings[0], "Text", account, "Owner");
            AssertBinding(check.DataBindings[0], "Checked", account, "Active");
            check.BindingContext = new BindingContext();
            // Checked only turns true once the BindingContext lets the binding pull Active.
            Assert.True(check.Checked);
        }

        [Fact]
        public void ClassSourceBindsInCurrentDomain()
        {
            Book book = new Book { Title = "Dune" };
            TextBox box = new TextBox();
            // The test expects these options to accept a Book source, which the default options
            // refuse.
            using (BindingScope scope = new BindingScope(new BindingScopeOptions(false, true)))
            {
                Book s = scope.CreateSource(book);
                scope.Bind(s.Title).To(scope.CreateTarget(box).Text);
            }
            AssertBinding(box.DataBindings[0], "Text", book, "Title");
        }

        [Fact]
        public void GetBindingPairGivesInstanceAndPathOnce()
        {
            Customer customer = NewCustomer();
            Account account = new Account();
            Book book = new Book();
            using (BindingScope scope = new BindingScope())
            {
                var city = scope.CreateSource<ICustomer>(customer).Address.City;
                // GetBindingPair is called directly here with no Bind, so the tests see the raw
                // record of the last proxy read.
                BindingPair pair = scope.GetBindingPair();
                Assert.Same(customer, pair.Instance);
                Assert.Equal("Address.City", pair.Property);
                // The record is consumed by the first call, so a second call without a new read
                // returns null.
                Assert.Null(scope.GetBindingPair());

                var owner = scope.CreateSource(account).Owner;
                pair = scope.GetBindingPair();
                Assert.Same(account, pair.Instance);
                Assert.Equal("Owner", pair.Property);
            }
            using (BindingScope scope = new BindingScope(new BindingScopeOptions(false, true)))
            {
                var title = scope.CreateSource(book).Title;
                BindingPair pair = scope.GetBindingPair();
                Assert.Same(book, pair.Instance);
                Assert.Equal("Title", pair.Property);
            }
        }

        [Fact]
        public void RefusesPlainClassUnderDefaultOptions()
        {
            using (BindingScope scope = new BindingScope())
            {
                // Book is neither an interface nor a MarshalByRefObject, and under default options
                // CreateSource throws for it.
                Assert.Throws<InvalidOperationException>(() => scope.CreateSource(new Book()));
                // A failed creation leaves the scope usable.
                var name = scope.CreateSource<ICustomer>(NewCustomer()).Name;
                Assert.Equal("Name", scope.GetBindingPair().Property);
            }
        }

        [Fact]
        public void RefusesCallsOnDisposedScope()
        {
            BindingScope scope = new BindingScope();
            scope.Dispose();
            Assert.True(scope.IsDisposed);
            // After Dispose, each of the three entry points throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => scope.CreateSource<ICustomer>(NewCustomer()));
            Assert.Throws<InvalidOperationException>(() => scope.CreateTarget(new TextBox()));
            Assert.Throws<InvalidOperationException>(() => scope.Bind("Ann"));
        }

        [Fact]
        public void ToRefusesValuesNoProxyRecorded()
        {
            TextBox box = new TextBox();
            using (BindingScope scope = new BindingScope())
            {
                ICustomer s = scope.CreateSource<ICustomer>(NewCustomer());
                TextBox t = scope.CreateTarget(box);
                // The literal "Ann" is not a proxy read, so Bind captures no source pair and To
                // throws even though t.Text was read.
                Assert.Throws<InvalidOperationException>(() => scope.Bind("Ann").To(t.Text));
                PartialBinding partial = scope.Bind(s.Name);
                // Bind's constructor already consumed the Name record and the literal adds none,
                // so To finds no target pair and throws.
                Assert.Throws<InvalidOperationException>(() => partial.To("text"));
            }
            // Neither failed To reached DataBindings.Add, so the box has no bindings.
            Assert.Empty(box.DataBindings);
        }

        [Fact]
        public void CreateTargetClearsEarlierBindings()
        {
            Customer customer = NewCustomer();
            TextBox box = new TextBox();
            // A binding made outside any scope, used to show what CreateTarget does to existing
            // bindings.
            box.DataBindings.Add("Tag", customer, "Age");
            using (BindingScope scope = new BindingScope())
            {
                ICustomer s = scope.CreateSource<ICustomer>(customer);
                scope.Bind(s.Name).To(scope.CreateTarget(box).Text);
            }
            // Only the Text binding is left, so wrapping the box with CreateTarget removed the
            // earlier Tag binding.
            Assert.Single(box.DataBindings);
            Assert.Equal("Text", box.DataBindings[0].PropertyName);
        }

        [Fact]
        public void ScopesLiveSideBySideAndAfterDispose()
        {
            TextBox first = new TextBox();
            TextBox second = new TextBox();
            // Outer is not in a using, so its lifetime spans inner's, and the two scopes' calls
            // interleave.
            BindingScope outer = new BindingScope();
            using (BindingScope inner = new BindingScope())
            {
                inner.Bind(inner.CreateSource(new Account()).Owner).To(inner.CreateTarget(second).Text);
                outer.Bind(outer.CreateSource<ICustomer>(NewCustomer()).Name).To(outer.CreateTarget(first).Text);
            }
            outer.Dispose();
            // A second Dispose does not throw.
            outer.Dispose();
            // A scope created after both others are disposed still records proxy reads.
            using (BindingScope later = new BindingScope())
            {
                var owner = later.CreateSource(new Account()).Owner;
                Assert.Equal("Owner", later.GetBindingPair().Property);
            }
            // Bindings declared in disposed scopes stay on their controls.
            Assert.Equal("Owner", second.DataBindings[0].BindingMemberInfo.BindingMember);
            Assert.Equal("Name", first.DataBindings[0].BindingMemberInfo.BindingMember);
        }
    }
}
