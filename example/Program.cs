/*
 * Creates a customer from the first command-line argument or a fallback name. Inside a
 * BindingScope, reading Name on the source proxy and Text on the target proxy declares the
 * binding. The value shows only after the scope is gone and the box gets a BindingContext.
 */
using System;
using System.Windows.Forms;

namespace OX.Strongbind.Example
{
    public interface ICustomer
    {
        string Name { get; }
    }

    public class Customer : ICustomer
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Binds a customer's Name to a TextBox's Text, then prints what the box shows.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Customer customer = new Customer { Name = args.Length > 0 ? args[0] : "Ada Lovelace" };
            TextBox box = new TextBox();
            using (BindingScope scope = new BindingScope())
            {
                ICustomer source = scope.CreateSource<ICustomer>(customer);
                TextBox target = scope.CreateTarget(box);
                scope.Bind(source.Name).To(target.Text);
            }
            // The binding added by To() outlives the disposed scope, but it pushes Name into Text
            // only once the box has a BindingContext; without this line the printed text would not
            // come from the customer.
            box.BindingContext = new BindingContext();
            Console.WriteLine(box.Text);
        }
    }
}
