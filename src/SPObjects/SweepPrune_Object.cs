/*
 * Provides drawable objects that sit inside an SPContainer, and a separate scroll-bar state
 * holder. SweepPrune_Object keeps its geometry, back color and visibility on an associated
 * classSweepAndPrune_Element (cEle). It sets cEle.NeedsToBeRedrawn on each visual change and calls
 * the container's Reset after moves and resizes, and its Image getter renders lazily through Draw.
 * Textbox mirrors its text and selection into the container's txtFocus TextBox and measures
 * character positions there to paint the cursor and selection. Most members dereference cEle,
 * which no constructor here assigns, so it must be set before they run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace SPObjects {
    #region Old STuff
    /// <summary>
    /// Holds scroll-bar state and paint geometry without drawing anything itself; listeners learn
    /// of changes through the NeedsToBeDrawn and ValueChanged delegates.
    /// </summary>
    public class classScrollBar {
        public bool Visible {
            get {
                return bolVisible;
            }
            set {
                bolVisible = value;
            }
        }
        public void ScrollUp() {
            // Value's setter clamps the result, so repeated scrolling stops at Min or Max instead
            // of running past them.
            Value -= SmallChange;
        }
        public void ScrollDown() {
            Value += SmallChange;
        }
        public void StepUp() {
            Value -= LargeChange;
        }
        public void StepDown() {
            Value += LargeChange;
        }
        public int Value {
            get {
                return intValue;
            }
            set {
                // Clamps into [Min, Max] before comparing; with Min 0 and Max 100, assigning 150
                // stores 100, and a second 150 then raises nothing because the value is unchanged.
                if(value < Min) value = Min;
                else if(value > Max) value = Max;

                // Both notifications fire only on a real change, and ValueChanged is raised before
                // NeedsToBeDrawn.
                if(intValue != value) {
                    intValue = value;
                    if(ValueChanged != null)
                        ValueChanged(this, new EventArgs());
                    if(NeedsToBeDrawn != null)
                        NeedsToBeDrawn(this, new EventArgs());
                }
            }
        }
        public int Min {
            get {
                return intMin;
            }
            set {
                // The current Value is not re-clamped here, so it can sit outside a narrowed range
                // until it is next assigned.
                intMin = value;
                // Keeps Max above Min: with Max 100, setting Min to 150 pushes Max to 151 through
                // its own setter.
                if(intMax < intMin)
                    Max = intMin + 1;
            }
        }
        public int Max {
            get {
                return intMax;
            }
            set {
                intMax = value;
                // Mirror of the Min rule: with Min 50, setting Max to 20 pulls Min down to 19.
                if(intMin > intMax)
                    Min = Max - 1;
            }
        }
        public int LargeChange {
            get {
                return intLargeChange;
            }
            set {
                // Like SmallChange and Thickness, this only requests a repaint when the value
                // actually changes, and it raises no ValueChanged.
                if(intLargeChange != value) {
                    intLargeChange = value;
                    if(NeedsToBeDrawn != null)
                        NeedsToBeDrawn(this, new EventArgs());
                }
            }
        }
        public int SmallChange {
            get {
                return intSmallChange;
            }
            set {
                if(intSmallChange != value) {
                    intSmallChange = value;
                    if(NeedsToBeDrawn != null)
                        NeedsToBeDrawn(this, new EventArgs());
                }
            }
        }
        public int Thickness {
            get {
                return intThickness;
            }
            set {
                if(intThickness != value) {
                    intThickness = value;
                    if(NeedsToBeDrawn != null)
                        NeedsToBeDrawn(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Public field, so callers can update it without any notification.
        /// </summary>
        public Point ptGrab = new Point();
        public bool Grabbed {
            get {
                return bolGrabbed;
            }
            set {
                bolGrabbed = value;
            }
        }
        public Rectangle recDraw {
            get {
                return _recDraw;
            }
            set {
                _recDraw = value;
            }
        }
        public Rectangle recSliderDraw {
            get {
                return _recSliderDraw;
            }
            // Writes the field first so the struct's Height and Width can be raised in place
            // below.
            set {
                _recSliderDraw = value;
                // Enforces a minimum slider size of Thickness in both directions; with Thickness
                // 12, a 5x40 rectangle is stored as 12x40.
                if(_recSliderDraw.Height < Thickness)
                    _recSliderDraw.Height = Thickness;
                if(_recSliderDraw.Width < Thickness)
                    _recSliderDraw.Width = Thickness;
            }
        }
        public EventHandler NeedsToBeDrawn = null;
        public EventHandler ValueChanged = null;

        private bool bolVisible = false;
        private int intValue = 0;
        private int intMin = 0;
        private int intMax = 100;
        private int intLargeChange = 10;
        private int intSmallChange = 1;
        private int intThickness = 12;
        private bool bolGrabbed = false;

        private Rectangle _recDraw = new Rectangle();
        private Rectangle _recSliderDraw = new Rectangle();
    }
    /// <summary>
    /// A paintable element of an SPContainer whose rectangle, back color, visibility, context menu
    /// and z-order live on cEle. Property setters push changes there and mark it dirty, and Draw
    /// turns the current state into the cached Image bitmap.
    /// </summary>
    public class SweepPrune_Object {
        public int ID {
            get {
                return intID;
            }
        }
        /// <summary>
        /// Shared by all instances; each field initializer below takes the current value and
        /// increments it, so the first object gets ID 0, the next 1, and so on.
        /// </summary>
        private static int intIDCounter = 0;
        public SPContainer SPContainer = null;
        private int intID = intIDCounter++;
        public classSweepAndPrune_Element cEle = null;
        public static Size szDefault = new Size(100, 30);
        public object Tag = null;
        /// <summary>
        /// Both Tag and obj are free slots for caller data that this class never reads.
        /// </summary>
        public object obj = null;
        /// <summary>
        /// Starts at the enum's _num member; ForeColor's setter compares against UserDefined, so
        /// the type decides whether foreground changes reach cEle.
        /// </summary>
        private enuSweepPrune_ObjectType _eSP_ObjectType = enuSweepPrune_ObjectType._num;
        private Color clrForeColor_Dull = Color.Black;
        /// <summary>
        /// Each brush is kept in step with its color field; the color setters dispose the old brush
        /// and create a new one.
        /// </summary>
        private SolidBrush sbrForeColor_Dull = new SolidBrush(Color.Black);
        private Color clrForeColor_Highlight = Color.White;
        private SolidBrush sbrForeColor_Highlight = new SolidBrush(Color.White);
        private bool bolBackTransSPContainer = false;
        private Bitmap _bmpDull = null;
        private Bitmap _bmpHighlight = null;
        // These allow user defined behavior for the class
        private EventHandler _GotFocus = null;
        private EventHandler _LostFocus = null;
        private EventHandler _Forecolor_Change = null;
        private EventHandler _Backcolor_Change = null;
        private MouseEventHandler _MouseEnter = null;
        private MouseEventHandler _MouseLeave = null;
        private MouseEventHandler _MouseMove = null;
        private MouseEventHandler _MouseDown = null;
        private MouseEventHandler _MouseUp = null;
        private MouseEventHandler _MouseClick = null;
        private MouseEventHandler _MouseDoubleClick = null;
        private MouseEventHandler _MouseWheel = null;
        private EventHandler _SizeChanged = null;
        private EventHandler _LocationChanged = null;
        // end of user defined behavior handlers
        private bool bolHighlight = false;
        private bool bolBlendIntoSPContainer = false;
        /// <summary>
        /// Public field: writing it directly skips the Text setter and so leaves cEle unmarked for
        /// redraw.
        /// </summary>
        public string strText = "";
        public System.Drawing.Font _Font = new System.Drawing.Font("_", 8);
        private Bitmap _Image = null;
        private Bitmap _bmpBackgroundImage = null;

        /// <summary>
        /// Stores the container only; cEle is still null after construction.
        /// </summary>
        public SweepPrune_Object(ref SPContainer SPContainer) {
            this.SPContainer = SPContainer;
        }

        public ContextMenu ContextMenu {
            get {
                // Delegated to cEle, so this throws until cEle has been assigned.
                return cEle.ContextMenu;
            }
            set {
                cEle.ContextMenu = value;
            }
        }
        public enuSweepPrune_ObjectType eSP_ObjectType {
            get {
                return _eSP_ObjectType;
            }
            set {
                _eSP_ObjectType = value;
            }
        }
        public static int getCharWidth(char c, Font fnt) {
            // Measures 2^15 = 32768 copies of the character in one call and divides, which
            // averages per-glyph rounding. If the run measures 229376 px, the result is 7; integer
            // division drops any remainder.
            int count = (int)Math.Pow(2, 15);
            string text = "".PadRight(count, c);
            int result = TextRenderer.MeasureText(text, fnt).Width / count;

            return result;
        }
        public static int getStringWidth(string str, Font fnt) {
            int pow = 15;
            int count = (int)Math.Pow(2, pow);
            string text = str;
            // Doubling the string 15 times yields 2^15 = 32768 copies, matching count, so the
            // division returns the average width of one copy.
            for(int i = 0 ; i < pow ; i++)
                text += text;
            int result = TextRenderer.MeasureText(text, fnt).Width / count;

            return result;
        }
        public static int getCharHeight(char c, Font fnt) {
            // Appends a line break so each doubling adds lines; 12 doublings give 4096 lines, and
            // the total height divided by 4096 is one line's height.
            string chr = c.ToString() + "\r\n";
            string text = chr;
            int pow = 12;
            int count = (int)Math.Pow(2, pow);
            for(int i = 0 ; i < pow ; i++)
                text += text;
            int result = TextRenderer.MeasureText(text, fnt).Height / count;

            return result;
        }
        public static int getStringHeight(string str, Font fnt) {
            // Same technique as getCharHeight, but measured on a whole string per line.
            string text = str + "\r\n";
            int pow = 12;
            int count = (int)Math.Pow(2, pow);
            for(int i = 0 ; i < pow ; i++)
                text += text;
            int result = TextRenderer.MeasureText(text, fnt).Height / count;

            return result;
        }
        public Color ForeColor_Dull {
            get {
                return clrForeColor_Dull;
            }
            set {
                // On a change, replaces the brush used for dull text, raises Forecolor_Change,
                // then flags a redraw.
                if(ForeColor_Dull != value) {
                    sbrForeColor_Dull.Dispose();
                    sbrForeColor_Dull = new SolidBrush(value);
                    clrForeColor_Dull = value;
                    if(Forecolor_Change != null)
                        Forecolor_Change(this, new EventArgs());
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public Color ForeColor_Highlight {
            get {
                return clrForeColor_Highlight;
            }
            set {
                // Unlike ForeColor_Dull, this setter raises no Forecolor_Change.
                if(ForeColor_Highlight != value) {
                    sbrForeColor_Highlight.Dispose();
                    sbrForeColor_Highlight = new SolidBrush(value);
                    clrForeColor_Highlight = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public SolidBrush sbrForeColor {
            get {
                // Always the dull brush, whatever the Highlight state; both Draw methods paint
                // with it.
                return sbrForeColor_Dull;
            }
        }
        public virtual Color ForeColor {
            get {
                return ForeColor_Dull;
            }
            set {
                // Writes the same dull fields as ForeColor_Dull but raises no Forecolor_Change.
                // Only UserDefined objects also copy the color onto cEle.
                if(ForeColor != value) {
                    sbrForeColor_Dull.Dispose();
                    sbrForeColor_Dull = new SolidBrush(value);
                    clrForeColor_Dull = value;
                    if(eSP_ObjectType == enuSweepPrune_ObjectType.UserDefined)
                        cEle.ForeColor = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public bool BackTransSPContainer {
            get {
                return bolBackTransSPContainer;
            }
            set {
                if(bolBackTransSPContainer != value) {
                    bolBackTransSPContainer = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public Color BackColor_Dull {
            get {
                // The dull back color is stored on cEle rather than here, so it is read back from
                // there.
                return cEle.BackColor;
            }
            set {
                if(cEle.BackColor != value) {
                    cEle.BackColor = value;
                    if(Backcolor_Change != null)
                        Backcolor_Change(this, new EventArgs());
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public Color BackColor_Highlight {
            get {
                return cEle.BackColor_Highlight;
            }
            set {
                if(BackColor_Highlight != value) {
                    cEle.BackColor_Highlight = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public SolidBrush sbrBackColor {
            get {
                // Draw fills the background with this brush from cEle.
                return cEle.sbrBackColor_Dull;
            }
        }
        public virtual Color BackColor {
            get {
                return BackColor_Dull;
            }
            set {
                if(BackColor != value) {
                    // Routes through BackColor_Dull, so Backcolor_Change is raised from there
                    // before the redraw flag is set again.
                    BackColor_Dull = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public Bitmap bmpDull {
            get {
                return _bmpDull;
            }
            set {
                // The setter disposes the bitmap it held before, so this object owns whatever is
                // assigned and the caller must not keep using the replaced one.
                if(_bmpDull != null)
                    _bmpDull.Dispose();
                _bmpDull = value;
            }
        }
        public Bitmap bmpHighlight {
            get {
                return _bmpHighlight;
            }
            set {
                if(_bmpHighlight != null)
                    _bmpHighlight.Dispose();
                _bmpHighlight = value;
            }
        }
        public EventHandler GotFocus {
            get {
                return _GotFocus;
            }
            set {
                _GotFocus = value;
            }
        }
        public EventHandler LostFocus {
            get {
                return _LostFocus;
            }
            set {
                _LostFocus = value;
            }
        }
        public EventHandler Forecolor_Change {
            get {
                return _Forecolor_Change;
            }
            set {
                _Forecolor_Change = value;
            }
        }
        public EventHandler Backcolor_Change {
            get {
                return _Backcolor_Change;
            }
            set {
                _Backcolor_Change = value;
            }
        }
        public MouseEventHandler MouseEnter {
            get {
                return _MouseEnter;
            }
            set {
                _MouseEnter = value;
            }
        }
        public MouseEventHandler MouseLeave {
            get {
                return _MouseLeave;
            }
            set {
                _MouseLeave = value;
            }
        }
        public MouseEventHandler MouseMove {
            get {
                return _MouseMove;
            }
            set {
                _MouseMove = value;
            }
        }
        public MouseEventHandler MouseDown {
            get {
                return _MouseDown;
            }
            set {
                _MouseDown = value;
            }
        }
        public MouseEventHandler MouseUp {
            get {
                return _MouseUp;
            }
            set {
                _MouseUp = value;
            }
        }
        public MouseEventHandler MouseClick {
            get {
                return _MouseClick;
            }
            set {
                _MouseClick = value;
            }
        }
        public MouseEventHandler MouseDoubleClick {
            get {
                return _MouseDoubleClick;
            }
            set {
                _MouseDoubleClick = value;
            }
        }
        public MouseEventHandler MouseWheel {
            get {
                return _MouseWheel;
            }
            set {
                _MouseWheel = value;
            }
        }
        public EventHandler Sizechanged {
            get {
                return _SizeChanged;
            }
            set {
                _SizeChanged = value;
            }
        }
        public EventHandler LocationChanged {
            get {
                return _LocationChanged;
            }
            set {
                _LocationChanged = value;
            }
        }
        /// <summary>
        /// Z-order is handled entirely by cEle.
        /// </summary>
        public void BringToFront() {
            cEle.BringToFront();
        }
        public void SendToBack() {
            cEle.SendToBack();
        }
        /// <summary>
        /// Show and Hide only toggle Visible, which lives on cEle; no redraw flag is set here.
        /// </summary>
        public void Show() {
            Visible = true;
        }
        public void Hide() {
            Visible = false;
        }
        public Rectangle recSPArea {
            get {
                // The element's rectangle in container coordinates; Draw sizes its bitmap from it.
                return cEle.rec;
            }
        }
        public Rectangle recDraw {
            get {
                return cEle.recDraw;
            }
        }
        public Point Location {
            get {
                return cEle.rec.Location;
            }
            set {
                // Acts only when X or Y differs, so assigning the same point raises no event and
                // skips the container Reset.
                if(cEle.rec.Left != value.X || cEle.rec.Top != value.Y) {
                    // Rectangle is a struct, so a new one is built and assigned to change cEle's
                    // position.
                    cEle.rec = new Rectangle(value, cEle.rec.Size);
                    cEle.NeedsToBeRedrawn = true;
                    if(LocationChanged != null)
                        LocationChanged(this, new EventArgs());
                    // Called after LocationChanged so the container rebuilds its arrangement with
                    // the new rectangle.
                    cEle.SPContainer.Reset();
                }
            }
        }
        public int Left {
            get {
                return cEle.rec.Left;
            }
            set {
                // Left and Top go through Location, so they share its change check, event and
                // Reset.
                Location = new Point(value, cEle.rec.Top);
            }
        }
        public int Right {
            get {
                return cEle.rec.Right;
            }
        }
        public int Top {
            get {
                return cEle.rec.Top;
            }
            set {
                Location = new Point(cEle.rec.Left, value);
            }
        }
        public int Bottom {
            get {
                return cEle.rec.Bottom;
            }
        }
        public virtual int Width {
            get {
                return cEle.rec.Width;
            }
            set {
                if(cEle.rec.Width != value) {
                    // Width and Height go through Size, so Sizechanged and the container Reset are
                    // raised in one place.
                    Size = new Size(value, cEle.rec.Height);
                }
            }
        }
        public virtual int Height {
            get {
                return cEle.rec.Height;
            }
            set {
                if(cEle.rec.Height != value) {
                    Size = new Size(cEle.rec.Width, value);
                }
            }
        }
        public virtual Size Size {
            get {
                return cEle.rec.Size;
            }
            set {
                // Like Location, this does nothing when the size is unchanged.
                if(cEle.rec.Width != value.Width || cEle.rec.Height != value.Height) {
                    cEle.rec = new Rectangle(cEle.rec.Location, value);
                    if(Sizechanged != null)
                        Sizechanged(this, new EventArgs());
                    cEle.NeedsToBeRedrawn = true;
                    cEle.SPContainer.Reset();
                }
            }
        }
        public bool Visible {
            get {
                return cEle.Visible;
            }
            set {
                cEle.Visible = value;
            }
        }
        public virtual bool Highlight {
            get {
                return bolHighlight;
            }
            set {
                if(bolHighlight != value) {
                    bolHighlight = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public bool BlendIntoSPContainer {
            get {
                return bolBlendIntoSPContainer;
            }
            set {
                if(bolBlendIntoSPContainer != value) {
                    bolBlendIntoSPContainer = value;
                    cEle.NeedsToBeRedrawn = true;
                    // Marks this element and each ancestor reached through Parent for redraw,
                    // since Draw skips the background fill while blending and what shows through
                    // comes from the enclosing elements.
                    for(classSweepAndPrune_Element cEle = this.cEle.Parent ; cEle != null ; cEle = cEle.Parent) {
                        cEle.NeedsToBeRedrawn = true;
                    }
                }
            }
        }
        public virtual string Text {
            get {
                return strText;
            }
            set {
                // Stores and flags a redraw even when the text is unchanged; Textbox overrides
                // this with a comparing setter.
                strText = value;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        public virtual Font Font {
            get {
                return _Font;
            }
            set {
                _Font = value;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        public virtual Bitmap Image {
            get {
                // Renders lazily: the bitmap is rebuilt through Draw when none exists yet or cEle
                // is flagged dirty, otherwise the cached one is returned.
                if(_Image == null || cEle.NeedsToBeRedrawn) {
                    this.Draw();
                }
                return _Image;
            }
            set {
                // Disposes the previous bitmap only when a different one is assigned, so assigning
                // the cached bitmap back keeps it alive.
                if(_Image != null && _Image != value)
                    _Image.Dispose();
                _Image = value;
                // Assigning an image is what clears the dirty flag, so every Draw path ends by
                // assigning Image.
                cEle.NeedsToBeRedrawn = false;
            }
        }
        public Bitmap BackgroundImage {
            get {
                return _bmpBackgroundImage;
            }
            set {
                // Disposes the old background before replacing it, so this object owns the
                // assigned bitmap.
                if(_bmpBackgroundImage != null)
                    _bmpBackgroundImage.Dispose();
                _bmpBackgroundImage = value;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        public virtual void Draw() {
            // Skipped entirely while the container is building; the dirty flag stays set, so the
            // next Image read redraws.
            if(this.SPContainer.BuildingInProgress)
                return;

            // Nothing to do when an image exists and cEle is not dirty.
            if(!cEle.NeedsToBeRedrawn && _Image != null)
                return;
            // Elements narrower than 10 pixels or with no height are not drawn, and any earlier
            // Image stays cached.
            if(cEle.rec.Width < 10 || cEle.rec.Height < 1)
                return;
            Bitmap bmp = new Bitmap(recSPArea.Width, recSPArea.Height);
            using(Graphics g = Graphics.FromImage(bmp)) {
                // When blending, the bitmap is left transparent so the container's own drawing
                // shows through.
                if(!BlendIntoSPContainer) {
                    if(BackgroundImage != null)
                        g.DrawImage(BackgroundImage, new Point(0, 0));
                    else
                        g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmp.Width, bmp.Height));
                }
            }
            // Goes through the Image setter, which disposes the previous bitmap and clears the
            // dirty flag.
            Image = bmp;
        }
    }
    /// <summary>
    /// A single-line text element that keeps its Text and selection in step with the container's
    /// txtFocus TextBox. It draws text, border, cursor and selection into Image, asking txtFocus
    /// for character positions.
    /// </summary>
    public class Textbox : SweepPrune_Object {
        /// <summary>
        /// With a count of one it works as a lock around DrawSelection, so two selection paints
        /// never interleave.
        /// </summary>
        public Semaphore semDrawSelected = new Semaphore(1, 1);
        private bool bolDrawCursor = false;
        /// <summary>
        /// Blink phase read by Draw's pen choice: true paints the cursor in the back color, which
        /// hides it, and false paints it in the fore color.
        /// </summary>
        private bool bolCursorState = false;
        private int _intCursorIndex = 0;
        private int intSelectionStart = 0;
        private int intSelectionLength = 0;
        private int intIndexMouseDown = 0;
        private KeyEventHandler _KeyDown = null;
        private KeyEventHandler _KeyUp = null;
        private KeyPressEventHandler _KeyPress = null;
        private EventHandler _TextChanged = null;
        private Bitmap _bmpText = null;

        /// <summary>
        /// Registers itself with the container by ref right after the base constructor runs.
        /// </summary>
        public Textbox(ref SPContainer SPContainer) : base(ref SPContainer) {
            this.SPContainer = SPContainer;
            Textbox obj = this;

            SPContainer.Add(ref obj);
        }

        public bool CursorNeedsToBeDrawn {
            get {
                return bolDrawCursor;
            }
            set {
                if(bolDrawCursor != value) {
                    bolDrawCursor = value;
                    // Only a real change marks the element dirty, so repeated blink ticks that set
                    // the same value cost nothing.
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public bool CursorState {
            get {
                return bolCursorState;
            }
            set {
                bolCursorState = value;
            }
        }
        private int intCursorIndex {
            set {
                // Negative indices become 0.
                if(value < 0)
                    _intCursorIndex = 0;
                else if(value >= this.Text.Length)
                    _intCursorIndex = Text.Length - 1;
                else
                    _intCursorIndex = value;

                // With no selection the selection start tracks the cursor, which keeps txtFocus's
                // caret in the same place.
                if(SelectionLength == 0)
                    SelectionStart = intCursorIndex;

                return;
            }
            get {
                return _intCursorIndex;
            }
        }
        public int SelectionStart {
            get {
                return intSelectionStart;
            }
            set {
                if(intSelectionStart != value) {
                    // Chained assignment writes txtFocus first and then the local field, so both
                    // hold the same start.
                    intSelectionStart = this.SPContainer.txtFocus.SelectionStart = value;

                    // Moving the start repaints only when there is a selection to show.
                    if(SelectionLength > 0) {
                        DrawSelection();
                        this.SPContainer.NeedsToBeRedrawn = true;
                    }
                }
            }
        }
        public int SelectionLength {
            get {
                return intSelectionLength;
            }
            set {
                if(intSelectionLength != value) {
                    // Unlike SelectionStart, any change, including back to 0, repaints through
                    // DrawSelection.
                    intSelectionLength = this.SPContainer.txtFocus.SelectionLength = value;
                    DrawSelection();
                    this.SPContainer.NeedsToBeRedrawn = true;
                }
            }
        }
        public string SelectedText {
            get {
                if(SelectionLength > 0) {
                    // Clips a selection that runs past the end: for text "hello", start 3 and
                    // length 5 yield "lo". A start at or past the end yields "".
                    if(SelectionStart + SelectionLength < Text.Length)
                        return Text.Substring(SelectionStart, SelectionLength);
                    else if(SelectionStart < Text.Length)
                        return Text.Substring(SelectionStart);
                }
                return "";
            }
        }
        public int indexMouseDown {
            get {
                return intIndexMouseDown;
            }
            set {
                intIndexMouseDown = value;
            }
        }
        public override string Text {
            get {
                return strText;
            }
            set {
                // Only a different string is stored, so assigning the same text neither flags a
                // redraw nor touches txtFocus.
                if(string.Compare(strText, value) != 0) {
                    strText = value;
                    cEle.NeedsToBeRedrawn = true;

                    // Pushes the text into txtFocus only when it differs, then reapplies the
                    // stored selection so the hidden box's caret matches this object.
                    if(string.Compare(strText, SPContainer.txtFocus.Text) != 0) {
                        SPContainer.txtFocus.Text = strText;
                        SPContainer.txtFocus.SelectionStart = SelectionStart;
                        SPContainer.txtFocus.SelectionLength = SelectionLength;
                    }
                }
            }
        }
        public KeyEventHandler KeyDown {
            get {
                return _KeyDown;
            }
            set {
                _KeyDown = value;
            }
        }
        public KeyEventHandler KeyUp {
            get {
                return _KeyUp;
            }
            set {
                _KeyUp = value;
            }
        }
        public KeyPressEventHandler KeyPress {
            get {
                return _KeyPress;
            }
            set {
                _KeyPress = value;
            }
        }
        public EventHandler TextChanged {
            get {
                return _TextChanged;
            }
            set {
                _TextChanged = value;
            }
        }
        public Point GetPositionFromCharIndex(int index) {
            // Positions come from the hidden TextBox's layout, so they are only accurate while its
            // Font matches this object's Font.
            return SPContainer.txtFocus.GetPositionFromCharIndex(index);
        }
        private Bitmap bmpText {
            get {
                return _bmpText;
            }
            set {
                // Disposes the previous text bitmap each time Draw builds a new one.
                if(_bmpText != null)
                    _bmpText.Dispose();
                _bmpText = value;
            }
        }
        public override void Draw() {
            // Unlike the base Draw, this checks only the dirty flag and not whether an Image
            // exists.
            if(!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress)
                return;

            // The cursor is drawn only when it is wanted and nothing is selected.
            bool bolCursorState = CursorNeedsToBeDrawn && SPContainer.txtFocus.SelectionLength == 0;

            Size szTextSize = TextRenderer.MeasureText(Text, Font);
            // Text measures at least 10x10, so an empty string still gives a usable bitmap and
            // height.
            if(szTextSize.Width < 10) szTextSize.Width = 10;
            if(szTextSize.Height < 10) szTextSize.Height = 10;

            // The element's height follows the text height plus 3 while its width is kept; text 13
            // px tall gives a height of 16. This assigns cEle.rec directly, so no Sizechanged
            // event or container Reset happens.
            cEle.rec = new Rectangle(cEle.rec.Left, cEle.rec.Top, cEle.rec.Width, szTextSize.Height + 3);

            // The extra 12 pixels of width leave background past the last character for a cursor
            // drawn at the end.
            bmpText = new Bitmap(szTextSize.Width + 12, szTextSize.Height);
            using(Graphics g = Graphics.FromImage(bmpText)) {
                g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmpText.Width, bmpText.Height));
                g.DrawString(Text, Font, sbrForeColor, new Point(0, 0));
            }

            Bitmap bmp = new Bitmap(recSPArea.Width, recSPArea.Height);
            using(Graphics g = Graphics.FromImage(bmp)) {
                Rectangle recBorderArea = new Rectangle(0, 0, cEle.rec.Width, cEle.rec.Height);

                if(BackgroundImage != null)
                    g.DrawImage(BackgroundImage, recBorderArea, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
                else
                    g.FillRectangle(sbrBackColor, recBorderArea);

                // Copies only the top-left part of the text bitmap that fits the element, so text
                // wider than the box is cut off at the right edge.
                g.DrawImage(bmpText, new Rectangle(0, 0, cEle.rec.Width, cEle.rec.Height), recBorderArea, GraphicsUnit.Pixel);
                // The border is inset by one pixel on the right and bottom so the whole outline
                // lands inside the bitmap.
                using(Pen pen = new Pen(ForeColor))
                    g.DrawRectangle(pen, new Rectangle(0, 0, cEle.rec.Width - 1, cEle.rec.Height - 1));

                if(bolCursorState) {
                    TextBox txtBox = SPContainer.txtFocus;

                    // The hidden box must use this font before measuring, or positions come from a
                    // different layout.
                    txtBox.Font = Font;
                    Point pos = txtBox.GetPositionFromCharIndex(txtBox.SelectionStart);

                    // this fixes the wrong bool for doublesize in the case where a space is added at the end of the string
                    if(txtBox.SelectionStart >= txtBox.Text.Length) {
                        // With the caret past the last character, the position is rebuilt from the
                        // last character. If it sits at X 40 and is 7 px wide, X becomes 40 - 2 +
                        // 7 + 1 = 46. Empty text keeps the position txtFocus returned.
                        if(txtBox.Text.Length > 0) {
                            int x = txtBox.GetPositionFromCharIndex(txtBox.Text.Length - 1).X - 2;
                            int wdth = SweepPrune_Object.getCharWidth(txtBox.Text[txtBox.Text.Length - 1], Font);
                            int newx = x + wdth + 1;
                            pos.X = newx;
                        }

                    }
                    // For an 8-point font this adds 8 / 4 = 2 pixels.
                    pos.X += (int)(Font.Size / 4); // offset for character index positions
                    if(Font.Size == 72) pos.X += txtBox.SelectionStart;

                    // Uses the field this.bolCursorState for the blink phase, not the local of the
                    // same name that decided whether to draw.
                    using(Pen pen = new Pen(this.bolCursorState ? BackColor : ForeColor))
                        g.DrawLine(pen, pos, new Point(pos.X, pos.Y + Font.Height));
                }
            }
            // Assigning Image clears the dirty flag, so the next Draw returns early until
            // something changes.
            Image = bmp;
        }
        public virtual void DrawSelection() {
            // Released in finally, so an exception while painting cannot leave the lock held.
            semDrawSelected.WaitOne();
            try {

                TextBox txtBox = SPContainer.txtFocus;

                txtBox.Font = Font;
                // Start of the highlight; a start at or past the end is moved to just after the
                // last character's measured width.
                Point p1 = txtBox.GetPositionFromCharIndex(txtBox.SelectionStart);
                if(txtBox.SelectionStart >= txtBox.Text.Length) {
                    if(txtBox.Text.Length > 0)
                        p1.X = txtBox.GetPositionFromCharIndex(txtBox.Text.Length - 1).X + SweepPrune_Object.getCharWidth(txtBox.Text[txtBox.Text.Length - 1], Font);
                }
                // End of the highlight, widened by 2 pixels. When it reaches the end of the text
                // it is replaced by the right edge of the last character, so the 2 pixels are
                // dropped there.
                Point p2 = txtBox.GetPositionFromCharIndex(txtBox.SelectionStart + txtBox.SelectionLength);
                p2.X += 2;
                if(txtBox.SelectionStart + txtBox.SelectionLength >= txtBox.Text.Length) {
                    if(txtBox.Text.Length > 0)
                        p2.X = txtBox.GetPositionFromCharIndex(txtBox.Text.Length - 1).X + SweepPrune_Object.getCharWidth(txtBox.Text[txtBox.Text.Length - 1], Font);
                }
                // Spans the full Image height, so the highlight fills the element's height
                // regardless of text size.
                Rectangle recSelectionBoundaries = new Rectangle(p1, new Size(p2.X - p1.X, Image.Height));

                // Reading Image here may run Draw first when the element is dirty, so the
                // selection is painted over a fresh base image. The copy is then assigned back,
                // disposing the old one.
                Bitmap bmp = new Bitmap(Image);
                using(Graphics g = Graphics.FromImage(bmp)) {
                    // Inverts colors inside the selection: a fore-colored block with the selected
                    // text drawn in the back color.
                    g.FillRectangle(sbrForeColor, recSelectionBoundaries);
                    g.DrawString(SelectedText, Font, sbrBackColor, recSelectionBoundaries.Location);
                }
                Image = bmp;
                // Already cleared by the Image setter; the container is then flagged so it picks
                // up the new bitmap.
                cEle.NeedsToBeRedrawn = false;
                this.SPContainer.NeedsToBeRedrawn = true;
            }
            finally {
                semDrawSelected.Release();
            }
        }
        /// <summary>
        /// Paints one blink phase of the cursor over a fresh copy of the image; the argument picks
        /// the back color to hide it or the fore color to show it.
        /// </summary>
        public virtual void DrawCursor(bool bolCursorState) {
            TextBox txtBox = SPContainer.txtFocus;
            txtBox.Font = Font;

            // Does nothing while text is selected, so a blink tick never paints over a selection.
            if(txtBox.SelectionLength == 0) {
                Point pos = txtBox.GetPositionFromCharIndex(txtBox.SelectionStart);
                // this fixes the wrong bool for doublesize in the case where a space is added at the end of the string
                if(txtBox.SelectionStart >= txtBox.Text.Length) {
                    if(txtBox.Text.Length > 0) {
                        // Same end-of-text position rule as in Draw: last character X - 2 + its
                        // width + 1.
                        int x = txtBox.GetPositionFromCharIndex(txtBox.Text.Length - 1).X - 2;
                        int wdth = SweepPrune_Object.getCharWidth(txtBox.Text[txtBox.Text.Length - 1], Font);
                        int newx = x + wdth + 1;
                        pos.X = newx;
                    }

                }
                pos.X += (int)(Font.Size / 4); // offset for character index positions
                if(Font.Size == 72) pos.X += txtBox.SelectionStart;

                // Draw returns at once when nothing is dirty, so the line is usually drawn over
                // the cached image.
                Draw();
                Bitmap bmp = new Bitmap(Image);

                using(Graphics g = Graphics.FromImage(bmp)) {
                    using(Pen pen = new Pen(bolCursorState ? BackColor : ForeColor))
                        g.DrawLine(pen, pos, new Point(pos.X, pos.Y + Font.Height));
                }
                Image = bmp;
                // The Image setter has already cleared this; the container is flagged so it
                // repaints with the updated cursor.
                cEle.NeedsToBeRedrawn = false;
                this.SPContainer.NeedsToBeRedrawn = true;
            }
        }
    }
    #endregion
}
