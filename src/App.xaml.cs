using System.Windows;
using System.Windows.Controls;

namespace IPLogg01
{
    public partial class App : Application
    {
    }
}
