/*
 * Hosts a record view above a one-line message box. Enter raises OnMessageEntered with the typed
 * text, and Escape clears the box and returns focus to the workspace. Text starting with "roll" is
 * first rewritten into a dice result, using one Random that is created on first use and kept for
 * the panel's lifetime. SetLoading swaps the record view and message box for a spinner through
 * Revu.Application.Invoke. Read and Save move four record-view visibility flags to and from XML
 * under fixed element names, and Read defaults any missing flag to true.
 */
using DradeZa;
namespace Mirilix.Windows.Tabs.Studio
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using Mirilix.Windows.Tabs.Studio.Views.Controls;

    public class RecordPanel : UserControl
    {
        public event HandlerString OnMessageEntered;
        /// <summary>
        /// Created on the first roll command and reused afterwards, so successive rolls draw from
        /// one sequence instead of fresh instances.
        /// </summary>
        private Random m_oRandom;
        public RecordControl RecordControl { get { return this.recordControl; } }

        public RecordPanel()
        {
            this.InitializeComponent();

            m_oRandom = null;
        }

        public void Clear()
        {
            recordControl.Clear();
        }

        public bool Contains(int pChatID)
        {
            return recordControl.Contains(pChatID);
        }

        /// <summary>
        /// Flashes the title of the attendees panel of the Studio panel this view stands in, for as
        /// long as the panel's alert lasts.
        /// </summary>
        public void FlashAttendees()
        {
            // Does nothing unless the parent is a StudioPanel that exposes an attendees panel.
            var studioPanel = Parent as StudioPanel;
            var attendeesPanel = studioPanel?.SessionAttendeesPanel;
            if (attendeesPanel == null)
                return;

            attendeesPanel.Alert();
            attendeesPanel.Flash = true;
            studioPanel.Invalidate();

            // Every 2.5 seconds the panel is asked to end its alert. Flash stays on while
            // TryEndAlert returns false, and the timer disposes itself once it returns true. The
            // Studio panel is repainted on each tick so the title's flash state is redrawn.
            var timer = new Timer { Interval = 2500 };
            timer.Tick += (sender, e) =>
            {
                attendeesPanel.Flash = !attendeesPanel.TryEndAlert();
                if (!attendeesPanel.Flash)
                {
                    timer.Dispose();
                }
                studioPanel.Invalidate();
            };
            timer.Start();
        }

        public void SetLoading(bool state)
        {
            // True shows the message box and record view and hides the spinner; false does the
            // reverse.
            Revu.Application.Invoke(new MethodInvoker(() =>
            {
                SetControlVisibility(state);
            }));
        }

        private void SetControlVisibility(bool state)
        {
            textBoxMessage.Visible = state;
            textBoxMessage.Enabled = state;
            recordControl.Visible = state;
            Spinner.Visible = !state;
        }

        private void TextBoxMessage_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Marking the key handled stops the Enter character from being inserted into the
                // text box.
                e.Handled = true;

                string toSend = ((TextBox)sender).Text;

                // Matching uses a lowercased copy, so "ROLL DICE" also counts. Text not starting
                // with "roll" is sent exactly as typed.
                string strCombined = toSend.ToLower();
                if (strCombined.StartsWith("roll"))
                {
                    // Trimming happens after the prefix test, so leading spaces keep the text from
                    // being treated as a command, while trailing spaces are ignored.
                    strCombined = strCombined.Trim();
                    switch (strCombined)
                    {
                        case "roll dice":
                            if (m_oRandom == null)
                            {
                                m_oRandom = new Random();
                            }

                            // Next excludes its upper bound, so each die is 1 to 6. Two ones give
                            // "rolled snake eyes"; 3 and 5 give "rolled a 3 and a 5 for a total of
                            // 8".
                            int iOne = m_oRandom.Next(1, 7);
                            int iTwo = m_oRandom.Next(1, 7);

                            if (iOne == 1 && iTwo == 1)
                            {
                                toSend = "rolled snake eyes";
                            }
                            else
                            {
                                toSend = string.Format("rolled a {0} and a {1} for a total of {2}", iOne, iTwo, iOne + iTwo);
                            }
                            break;

                        case "roll die":
                            if (m_oRandom == null)
                            {
                                m_oRandom = new Random();
                            }

                            int single = m_oRandom.Next(1, 7);
                            toSend = string.Format("rolled a {0}", single);
                            break;

                        default:
                            if (m_oRandom == null)
                            {
                                m_oRandom = new Random();
                            }
                            // The text after "roll" is read as a dice count and clamped to 1..6,
                            // so "roll 10" rolls six dice and "roll 0" rolls one. Results are
                            // joined by commas without spaces, as in "rolled 2,6,1 for a total of
                            // 9". If the rest is not an integer, the original typed text is sent
                            // unchanged.
                            string sub = strCombined.Substring(4).Trim();
                            int diceCount;
                            if (int.TryParse(sub, out diceCount))
                            {
                                toSend = "rolled ";
                                diceCount = Math.Min(diceCount, 6);
                                diceCount = Math.Max(diceCount, 1);

                                int total = 0;
                                for (int i = 0; i < diceCount; i++)
                                {
                                    int curr = m_oRandom.Next(1, 7);
                                    toSend += curr.ToString();
                                    if (i < diceCount - 1)
                                    {
                                        toSend += ",";
                                    }
                                    total += curr;
                                }
                                toSend += " for a total of ";
                                toSend += total.ToString();
                            }
                            break;
                    }
                }

                // The message, original or replaced, is raised only when a handler is attached.
                // The box is cleared either way.
                if (this.OnMessageEntered != null)
                {
                    this.OnMessageEntered(toSend);
                }

                ((TextBox)sender).Text = string.Empty;
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                textBoxMessage.Text = string.Empty;

                // Focus goes back to the active document tab, or to the application window when
                // there is none, and then the default input interaction is restored.
                Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tab = Revu.Application.ActiveWorkspaceControl.ActiveTabHeader;
                if (tab != null)
                    tab.DoFocus();
                else
                    Revu.Application.Focus();
                Mirilix.Framework.Redline.Core.InputManager.SetDefaultInteraction();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Anchors are dropped while positions and sizes are set by hand, then restored. Later
            // resizes then stretch the record view and keep the message box pinned to the bottom
            // edge.
            recordControl.Anchor = AnchorStyles.None;
            textBoxMessage.Anchor = AnchorStyles.None;

            recordControl.Location = new Point(0, 0);
            recordControl.Width = this.Width;
            // The record view takes the height above the message box minus the margins between
            // them. For example, 300 - 20 - 3 - 3 = 274.
            recordControl.Height = this.Height - textBoxMessage.Height - textBoxMessage.Margin.Top - recordControl.Margin.Bottom;
            textBoxMessage.Location = new Point(0, this.Height - textBoxMessage.Height);
            textBoxMessage.Width = this.Width;

            recordControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            textBoxMessage.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        }

        internal void SessionPanelOnMouseWheel(object sender, MouseEventArgs mouseEventArgs)
        {
            recordControl.DoMouseWheel(sender, mouseEventArgs);
        }

        internal void Read(XmlNode pSessionPanelNode)
        {
            if (pSessionPanelNode != null)
            {
                XmlNode node;

                // Show Chat
                node = pSessionPanelNode.SelectSingleNode("ShowChat");
                // A missing element leaves the flag true. A present one goes through bool.Parse,
                // which accepts the "True"/"False" text that Save writes.
                recordControl.ShowChat = node != null ? bool.Parse(node.FirstChild.Value) : true;

                // Show Markup
                node = pSessionPanelNode.SelectSingleNode("ShowMarkup");
                recordControl.ShowMarkup = node != null ? bool.Parse(node.FirstChild.Value) : true;

                // Show Documents
                node = pSessionPanelNode.SelectSingleNode("ShowDocument");
                recordControl.ShowDocument = node != null ? bool.Parse(node.FirstChild.Value) : true;

                // Show Attendee
                node = pSessionPanelNode.SelectSingleNode("ShowAttendee");
                recordControl.ShowAttendee = node != null ? bool.Parse(node.FirstChild.Value) : true;
            }
        }

        /// <summary>
        /// Writes the four flags as sibling elements at the writer's current position; the caller
        /// provides any enclosing element.
        /// </summary>
        internal void Save(XmlTextWriter pSessionPanelNode)
        {
            // Show Chat
            pSessionPanelNode.WriteElementString("ShowChat", recordControl.ShowChat.ToString());
            // Show Markup
            pSessionPanelNode.WriteElementString("ShowMarkup", recordControl.ShowMarkup.ToString());
            // Show Documents
            pSessionPanelNode.WriteElementString("ShowDocument", recordControl.ShowDocument.ToString());
            // Show Attendee
            pSessionPanelNode.WriteElementString("ShowAttendee", recordControl.ShowAttendee.ToString());
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private TextBox textBoxMessage;
        public Spinner Spinner;
        private RecordControl recordControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordPanel));
            this.textBoxMessage = new TextBox();
            this.Spinner = new Mirilix.Windows.Tabs.Studio.Views.Controls.Spinner();
            this.recordControl = new Mirilix.Windows.Tabs.Studio.RecordControl();
            this.SuspendLayout();
            // 
            // textBoxMessage
            // 
            resources.ApplyResources(this.textBoxMessage, "textBoxMessage");
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.KeyPress += new KeyPressEventHandler(this.TextBoxMessage_KeyPress);
            // 
            // Spinner
            // 
            resources.ApplyResources(this.Spinner, "Spinner");
            this.Spinner.Name = "Spinner";
            // 
            // recordControl
            // 
            this.recordControl.Active = null;
            resources.ApplyResources(this.recordControl, "recordControl");
            this.recordControl.BackColor = SystemColors.Window;
            this.recordControl.Name = "recordControl";
            this.recordControl.ShowChat = true;
            this.recordControl.ShowDocument = true;
            this.recordControl.ShowMarkup = true;
            this.recordControl.ShowAttendee = true;
            // 
            // RecordPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.recordControl);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.Spinner);
            this.Name = "RecordPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
