using System.Windows.Controls;

namespace RoadApp
{
    /// <summary>
    /// Вкладка «Нет вариантов», когда каталог не дал ни одной конструкции.
    /// </summary>
    public partial class UserControlError : UserControl
    {
        public UserControlError()
        {
            InitializeComponent();
        }
    }
}
