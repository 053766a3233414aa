// Stand-in for Gardenor.Common.Controls' BaseForm, an outside library that is not in this
// repository: a form with a message line and a progress bar that runs its jobs in the background.
using System;
using System.Threading;
using System.Windows.Forms;

namespace Gardenor.Common.Controls
{
    public enum Status
    {
        Idle,
        Busy
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(Status status)
        {
            Status = status;
        }

        public Status Status { get; private set; }
    }

    public class BaseForm : Form
    {
        private readonly Label messageLabel = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();

        public BaseForm()
        {
            Panel statusPanel = new Panel { Name = "StatusPanel", Dock = DockStyle.Bottom, Height = 24 };
            messageLabel.Name = "MessageLabel";
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            progressBar.Name = "ProgressBar";
            progressBar.Dock = DockStyle.Right;
            progressBar.Width = 160;
            statusPanel.Controls.Add(messageLabel);
            statusPanel.Controls.Add(progressBar);
            Controls.Add(statusPanel);
        }

        /// <summary>
        /// Shows the message on the message line; callable from any thread.
        /// </summary>
        public void ShowMessage(string message)
        {
            OnUiThread(() => messageLabel.Text = message);
        }

        /// <summary>
        /// Shows current of total on the progress bar; callable from any thread.
        /// </summary>
        public void SetProgress(int current, int total)
        {
            OnUiThread(() =>
            {
                progressBar.Maximum = Math.Max(total, 1);
                progressBar.Value = Math.Max(0, Math.Min(current, progressBar.Maximum));
            });
        }

        protected void ProcessBackground(ThreadStart work)
        {
            ProcessBackground<object>(parameter => work(), null);
        }

        /// <summary>
        /// Runs work(parameter) on a background thread, with OnStatusChanged told Busy before and
        /// Idle after on the UI thread. The message of an exception that the work throws is shown.
        /// </summary>
        protected void ProcessBackground<T>(ParameterizedThreadStart work, T parameter)
        {
            OnStatusChanged(new StatusChangedEventArgs(Status.Busy));
            Thread thread = new Thread(() =>
            {
                try
                {
                    work(parameter);
                }
                catch (Exception ex)
                {
                    ShowMessage(ex.Message);
                }
                finally
                {
                    OnUiThread(() => OnStatusChanged(new StatusChangedEventArgs(Status.Idle)));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        protected virtual void OnStatusChanged(StatusChangedEventArgs e)
        {
        }

        private void OnUiThread(MethodInvoker action)
        {
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
    }
}
