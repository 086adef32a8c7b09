/*
 * Code-behind for the base window. Its constructor only loads the layout defined in XAML.
 */
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace IPLogg01
{
    /// <summary> 
    /// Interaction logic for WindowBas.xaml (fönster 1)
    /// </summary>
    public partial class WindowBas : Window
    {
        public WindowBas()
        {
            InitializeComponent();
        }
    }
}
