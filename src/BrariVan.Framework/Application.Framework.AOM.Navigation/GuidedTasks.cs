using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrariVan.Application.Framework.AOM.Navigation
{
    public enum AnchorPosition
    {
        BrariVanForm,
        Control
    }

    public enum BeakPosition
    {
        LeftTop,
        LeftMiddle,
        LeftBottom,
        TopMiddle,
        BottomMiddle
    }

    /// <summary>
    /// A step of a guided task, named <c>Task.Step</c>.
    /// </summary>
    public class GuidedStep
    {
        public GuidedStep(string taskName, string stepName)
        {
            TaskName = taskName;
            StepName = stepName;
        }

        public string TaskName { get; private set; }
        public string StepName { get; private set; }

        public string FullName
        {
            get { return TaskName + "." + StepName; }
        }
    }

    /// <summary>
    /// Where a step's balloon points: its parent control, how it is anchored, a location and the beak.
    /// </summary>
    public class BalloonDescriptor
    {
        public BalloonDescriptor(Control parent, AnchorPosition anchorPosition, Point location, BeakPosition beakPosition)
        {
            Parent = parent;
            AnchorPosition = anchorPosition;
            Location = location;
            BeakPosition = beakPosition;
        }

        public Control Parent { get; private set; }
        public AnchorPosition AnchorPosition { get; private set; }
        public Point Location { get; private set; }
        public BeakPosition BeakPosition { get; private set; }
    }

    public class CustomBalloonLocationEventArgs : EventArgs
    {
        public Point AnchorPoint { get; set; }
        public BalloonDescriptor Descriptor { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// A window that performs the steps of guided tasks.
    /// </summary>
    public interface IGuidedStepHost
    {
        void PerformStep(GuidedStep guidedStep);
        BalloonDescriptor RegisterStepHandlers(GuidedStep guidedStep);
        IGuidedStepHost UnregisterStepHandlers(GuidedStep guidedStep);
    }

    /// <summary>
    /// The balloon that shows the current step.
    /// </summary>
    public class BalloonForm : Form
    {
        public BalloonForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            BackColor = SystemColors.Info;
        }

        public void Show(bool refreshLocation)
        {
            if (refreshLocation)
            {
                GuidedTaskManager.Instance.PlaceBalloon();
            }

            Show();
        }
    }

    /// <summary>
    /// Runs the current step of a guided task: its host registers the step's handlers and tells where the
    /// balloon points.
    /// </summary>
    public class GuidedTaskManager
    {
        private static readonly GuidedTaskManager _instance = new GuidedTaskManager();
        private IGuidedStepHost _currentHost;
        private BalloonDescriptor _descriptor;

        public static GuidedTaskManager Instance
        {
            get { return _instance; }
        }

        public event EventHandler<CustomBalloonLocationEventArgs> CustomBalloonLocation;

        public GuidedStep CurrentStep { get; private set; }
        public BalloonForm BalloonForm { get; private set; }

        /// <summary>
        /// Makes the step current on that host and shows its balloon.
        /// </summary>
        public void StartStep(GuidedStep step, IGuidedStepHost host)
        {
            CurrentStep = step;
            _currentHost = host;
            _descriptor = host.RegisterStepHandlers(step);
            if (BalloonForm == null)
            {
                BalloonForm = new BalloonForm();
            }

            BalloonForm.Show(true);
        }

        /// <summary>
        /// Ends the current step; the next host performs it.
        /// </summary>
        public void CompleteCurrentStep(IGuidedStepHost nextHost)
        {
            GuidedStep step = CurrentStep;
            if (step == null)
            {
                return;
            }

            CurrentStep = null;
            _currentHost.UnregisterStepHandlers(step);
            if (BalloonForm != null)
            {
                BalloonForm.Hide();
            }

            if (nextHost != null)
            {
                nextHost.PerformStep(step);
            }
        }

        internal void PlaceBalloon()
        {
            CustomBalloonLocationEventArgs args = new CustomBalloonLocationEventArgs { Descriptor = _descriptor };
            if (CustomBalloonLocation != null)
            {
                CustomBalloonLocation(this, args);
            }

            if (args.Handled)
            {
                BalloonForm.Location = args.AnchorPoint;
            }
            else if (args.Descriptor != null && args.Descriptor.Parent != null)
            {
                BalloonForm.Location = args.Descriptor.Parent.PointToScreen(args.Descriptor.Location);
            }
        }
    }
}
