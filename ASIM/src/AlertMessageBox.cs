/*
 * Show stores the text and durations and starts a 10 ms WinForms timer. Each tick moves a small
 * state machine along by measured wall-clock time, and PlaceOnScreen turns shownPart into the
 * window's top edge. Only HideAlert returns the pop-up to Hidden: the close image calls it, and so
 * does the end of sinking. The mouse handlers keep hover flags that the timer reads, either to
 * hold the pop-up up or to send a sinking pop-up back up. They also raise CloseClick and
 * ContentClick on left-button release. Call SetBackgroundBitmap before Show, because the form's
 * size, which placement uses, comes from that bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AAlertMessageBox
{
    /// <summary>
    /// A pop-up shaped like its background bitmap that rises at the bottom right of the screen's
    /// working area, stays a while, then sinks away, without taking the focus.
    /// </summary>
    public class AlertMessageBox : Form
    {
        /// <summary>
        /// Appearing raises shownPart toward 1. Visible waits timeToStay. Disappearing lowers
        /// shownPart toward 0. Hidden means the timer is stopped and the form is hidden.
        /// </summary>
        private enum AlertState { Hidden, Appearing, Visible, Disappearing }

        private Bitmap backgroundBitmap;
        private Bitmap closeBitmap;
        private Point closeLocation;
        private Rectangle titleRectangle;
        private Rectangle contentRectangle;
        /// <summary>
        /// Starting at "" gives OnPaint a string to draw even before the first Show.
        /// </summary>
        private string titleText = "";
        private string contentText = "";
        /// <summary>
        /// Only decides whether CloseClick is raised; a click on the close image hides the pop-up
        /// either way.
        /// </summary>
        private bool closeClickable;
        /// <summary>
        /// Gates both the ContentClick event and the hand cursor over contentRectangle.
        /// </summary>
        private bool contentClickable;
        private bool enableSelectionRectangle;
        /// <summary>
        /// While Visible, hovering keeps restarting the stay time, so the countdown only runs once
        /// the mouse has left.
        /// </summary>
        private bool keepVisibleOnMousOver;
        /// <summary>
        /// While Disappearing, hovering switches back to Appearing, and the pop-up rises again from
        /// its current height.
        /// </summary>
        private bool reShowOnMouseOver;

        /// <summary>
        /// Set on enter and on every move, cleared on leave; timer_Tick reads it.
        /// </summary>
        private bool mouseOver;
        /// <summary>
        /// These two flags, with the one below, decide which selection frame OnPaint draws.
        /// </summary>
        private bool mouseOverTitle;
        private bool mouseOverContent;
        private AlertState state = AlertState.Hidden;
        // How much of the pop-up stands above the bottom of the working area, 0 to 1.
        private double shownPart;
        /// <summary>
        /// Durations in milliseconds. A value of zero or less makes that phase jump to its end on
        /// the next tick.
        /// </summary>
        private int timeToShow;
        private int timeToStay;
        private int timeToHide;
        /// <summary>
        /// Time of the previous tick. Each tick advances by the real time since then, not by a
        /// fixed step.
        /// </summary>
        private DateTime lastTick;
        private DateTime visibleSince;
        /// <summary>
        /// A WinForms timer raises Tick on the UI thread, so the handler may move and hide the form
        /// directly.
        /// </summary>
        private Timer timer;
        private Font titleFont = new Font("Arial", 9F, FontStyle.Bold);
        private Font contentFont = new Font("Arial", 9F);

        public event EventHandler CloseClick;
        public event EventHandler ContentClick;

        public AlertMessageBox()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = FormStartPosition.Manual;
            // OnPaint draws everything itself, and double buffering keeps the repaints from
            // flickering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            timer = new Timer();
            // Real tick spacing depends on the system timer resolution, which is why the animation
            // uses measured elapsed time.
            timer.Interval = 10;
            timer.Tick += new EventHandler(timer_Tick);
        }

        public string TitleText
        {
            get { return titleText; }
            set { titleText = value; Invalidate(); }
        }

        public string ContentText
        {
            get { return contentText; }
            set { contentText = value; Invalidate(); }
        }

        /// <summary>
        /// The setter does not repaint; a new rectangle shows up at the next paint.
        /// </summary>
        public Rectangle TitleRectangle
        {
            get { return titleRectangle; }
            set { titleRectangle = value; }
        }

        public Rectangle ContentRectangle
        {
            get { return contentRectangle; }
            set { contentRectangle = value; }
        }

        public bool CloseClickable
        {
            get { return closeClickable; }
            set { closeClickable = value; }
        }

        public bool ContentClickable
        {
            get { return contentClickable; }
            set { contentClickable = value; }
        }

        public bool EnableSelectionRectangle
        {
            get { return enableSelectionRectangle; }
            set { enableSelectionRectangle = value; }
        }

        public bool KeepVisibleOnMousOver
        {
            get { return keepVisibleOnMousOver; }
            set { keepVisibleOnMousOver = value; }
        }

        public bool ReShowOnMouseOver
        {
            get { return reShowOnMouseOver; }
            set { reShowOnMouseOver = value; }
        }

        /// <summary>
        /// The pop-up appears without taking focus from whatever window is active.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// The pop-up takes the bitmap's size and shape: pixels of transparencyColor are left out.
        /// </summary>
        public void SetBackgroundBitmap(Image image, Color transparencyColor)
        {
            // The form takes the copy's size, which PlaceOnScreen uses for both position and
            // height.
            backgroundBitmap = new Bitmap(image);
            this.Size = backgroundBitmap.Size;
            GraphicsPath shape = new GraphicsPath();
            // Comparing ARGB integers matches colours by value alone; Color's own equality also
            // compares whether a colour is named.
            int key = transparencyColor.ToArgb();
            // The shape is built row by row, and each run of non-key pixels becomes a 1-pixel-high
            // rectangle. Example: a row of key, key, A, B, key, C gives rectangles (2,y,2,1) and
            // (5,y,1,1).
            for (int y = 0; y < backgroundBitmap.Height; y++)
            {
                int x = 0;
                while (x < backgroundBitmap.Width)
                {
                    while (x < backgroundBitmap.Width && backgroundBitmap.GetPixel(x, y).ToArgb() == key) x++;
                    int start = x;
                    while (x < backgroundBitmap.Width && backgroundBitmap.GetPixel(x, y).ToArgb() != key) x++;
                    // When key pixels run to the end of the row, start equals Width, and this
                    // check keeps an empty rectangle out of the shape.
                    if (x > start) shape.AddRectangle(new Rectangle(start, y, x - start, 1));
                }
            }
            // Pixels outside the region are neither drawn nor given mouse input, so the window
            // takes the bitmap's outline.
            this.Region = new Region(shape);
        }

        public void SetCloseBitmap(Image image, Color transparencyColor, Point position)
        {
            closeBitmap = new Bitmap(image);
            // Pixels of the key colour are not drawn, so the background bitmap shows through
            // around the close image.
            closeBitmap.MakeTransparent(transparencyColor);
            closeLocation = position;
        }

        private Rectangle CloseRectangle
        {
            // With no close bitmap the rectangle is empty, so no point is inside it, and the
            // close-click and hand-cursor checks never match.
            get { return closeBitmap == null ? Rectangle.Empty : new Rectangle(closeLocation, closeBitmap.Size); }
        }

        /// <summary>
        /// Shows title and content; the pop-up rises over timeToShow, stays timeToStay and sinks
        /// over timeToHide, all in milliseconds. A call while it is up changes the text and
        /// starts it over from where it stands.
        /// </summary>
        public void Show(string title, string content, int timeToShow, int timeToStay, int timeToHide)
        {
            // Setting these through the properties makes the form repaint with the new text.
            this.TitleText = title;
            this.ContentText = content;
            this.timeToShow = timeToShow;
            this.timeToStay = timeToStay;
            this.timeToHide = timeToHide;
            // shownPart is not reset here. If the pop-up is half sunk (0.5) and timeToShow is 400,
            // it is fully up again after about 200 ms; if it is already fully up, the next tick
            // restarts its stay.
            state = AlertState.Appearing;
            // Without this, the first tick would count all the time since the timer last stopped.
            lastTick = DateTime.Now;
            // Placed before base.Show so the first frame already sits at the current height. When
            // hidden that height is 0, which puts the top edge at the working area's bottom.
            PlaceOnScreen();
            if (!this.Visible)
            {
                base.Show();
            }
            timer.Start();
        }

        private void PlaceOnScreen()
        {
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // The form is right-aligned to the working area. Example: bottom 1040, height 120 and
            // shownPart 0.5 give a top of 980, so 60 px stand above the bottom.
            this.Location = new Point(workingArea.Right - this.Width, workingArea.Bottom - (int)(this.Height * shownPart));
        }

        private void HideAlert()
        {
            // The timer stops first so no tick runs while hidden, and shownPart returns to 0 so
            // the next Show rises from the bottom.
            timer.Stop();
            state = AlertState.Hidden;
            shownPart = 0;
            base.Hide();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            double elapsed = (now - lastTick).TotalMilliseconds;
            lastTick = now;
            switch (state)
            {
                case AlertState.Appearing:
                    // The guard skips dividing by a zero or negative duration and goes straight to
                    // fully shown.
                    shownPart = timeToShow > 0 ? Math.Min(1, shownPart + elapsed / timeToShow) : 1;
                    if (shownPart >= 1)
                    {
                        state = AlertState.Visible;
                        visibleSince = now;
                    }
                    break;
                case AlertState.Visible:
                    if (keepVisibleOnMousOver && mouseOver)
                    {
                        // Restarting visibleSince while hovered means timeToStay is counted from
                        // the last tick with the mouse over the pop-up.
                        visibleSince = now;
                    }
                    else if ((now - visibleSince).TotalMilliseconds >= timeToStay)
                    {
                        state = AlertState.Disappearing;
                    }
                    break;
                case AlertState.Disappearing:
                    if (reShowOnMouseOver && mouseOver)
                    {
                        state = AlertState.Appearing;
                        // This tick does not shrink the pop-up; from the next tick Appearing grows
                        // it from the current shownPart.
                        break;
                    }
                    shownPart = timeToHide > 0 ? Math.Max(0, shownPart - elapsed / timeToHide) : 0;
                    if (shownPart <= 0)
                    {
                        HideAlert();
                        // Returning skips PlaceOnScreen, since the form is already hidden.
                        return;
                    }
                    break;
            }
            // Runs for every state except the one that hides. In Visible, shownPart is unchanged,
            // so the form stays where it is.
            PlaceOnScreen();
        }

        /// <summary>
        /// Drawing order is background, then close image, then both texts, then any selection
        /// frame, so frames and text lie on top of the bitmaps. The title stays on one line; the
        /// content wraps, and both end in an ellipsis when cut off.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (backgroundBitmap != null)
            {
                g.DrawImage(backgroundBitmap, 0, 0, backgroundBitmap.Width, backgroundBitmap.Height);
            }
            if (closeBitmap != null)
            {
                g.DrawImage(closeBitmap, closeLocation.X, closeLocation.Y, closeBitmap.Width, closeBitmap.Height);
            }
            TextRenderer.DrawText(g, titleText, titleFont, titleRectangle, Color.Black, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            TextRenderer.DrawText(g, contentText, contentFont, contentRectangle, Color.Black, TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
            if (enableSelectionRectangle && mouseOverTitle)
            {
                g.DrawRectangle(Pens.Gray, titleRectangle);
            }
            if (enableSelectionRectangle && mouseOverContent)
            {
                g.DrawRectangle(Pens.Gray, contentRectangle);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clearing the title and content flags and repainting removes any selection frame once
            // the mouse has left.
            mouseOver = false;
            mouseOverTitle = false;
            mouseOverContent = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            mouseOver = true;
            bool overTitle = titleRectangle.Contains(e.Location);
            bool overContent = contentRectangle.Contains(e.Location);
            // Repaints only when hover over title or content changes, not on every move.
            if (overTitle != mouseOverTitle || overContent != mouseOverContent)
            {
                mouseOverTitle = overTitle;
                mouseOverContent = overContent;
                Invalidate();
            }
            // The close image gets the hand cursor even when closeClickable is false, because
            // clicking it still hides the pop-up.
            bool overLink = (contentClickable && overContent) || CloseRectangle.Contains(e.Location);
            this.Cursor = overLink ? Cursors.Hand : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // The close image wins over the content rectangle where the two overlap.
            if (CloseRectangle.Contains(e.Location))
            {
                // Hides first, then raises CloseClick, so handlers run with the pop-up already
                // hidden.
                HideAlert();
                if (closeClickable && CloseClick != null)
                {
                    CloseClick(this, EventArgs.Empty);
                }
            }
            else if (contentClickable && contentRectangle.Contains(e.Location) && ContentClick != null)
            {
                ContentClick(this, EventArgs.Empty);
            }
        }
    }
}
