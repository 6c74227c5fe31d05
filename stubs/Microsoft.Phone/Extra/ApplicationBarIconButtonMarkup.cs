// Stand-in for the Windows Phone platform (Microsoft.Phone.Shell): the constructor XAML uses to declare an application bar
// button; IconUri and Text are then set as properties.
namespace Microsoft.Phone.Shell
{
    public partial class ApplicationBarIconButton
    {
        public ApplicationBarIconButton()
        {
        }
    }
}
