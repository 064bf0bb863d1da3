/*
 * A dialog that shows a question with a prefilled answer and exposes the edited text through
 * Answer.
 */
using System.Windows;

namespace TypingCollectionEditor
{
    public partial class TextInputWindow : Window
    {
        public string Answer => answer.Text;

        public TextInputWindow(string question, string defaultAnswer)
        {
            InitializeComponent();

            this.question.Text = question;
            answer.Text = defaultAnswer;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // For a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }
    }
}
