using System.Windows;

namespace RTTrP_Reader
{
    public partial class App : Application
    {
    }
}
