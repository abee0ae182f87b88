/*
 * One rating star that shows its Selected state when the person's Stars value is at least its
 * position; with Stars set to 3, positions 1 to 3 are selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace MyBlackBook
{
    public partial class Star : UserControl
    {
        public Star()
        {
            InitializeComponent();
        }

        

        public void Update(Person p, int myValue)
        {
            if (p.Stars >= myValue)
                VisualStateManager.GoToState(this, "Selected", true);
            else
                VisualStateManager.GoToState(this, "Unselected", true);
            
        }
    }
}
