/*
 * Turns a PictureBox into a scrollable canvas of lightweight, self-drawn controls. Each added
 * control is wrapped in a classSweepAndPrune_Element and handed to classSweepAndPrune_Engine,
 * which answers the point and rectangle searches used for drawing and hit-testing. Draw composes
 * the elements found in the visible window (recVisible) into a bitmap and assigns it to pic.Image,
 * repainting only flagged elements unless the view moved or an element was removed. The
 * PictureBox's mouse events are turned into content coordinates, matched to the topmost visible
 * element, and passed to that element's own delegates in element-local coordinates, while a hidden
 * TextBox gathers keyboard input and forwards it to a focused Textbox element. A container starts
 * in building mode and draws nothing until Building_Complete runs, so callers are expected to add
 * their elements between Building_Start and Building_Complete.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace SPObjects
{
    /// <summary>
    /// Three coordinate spaces meet in this class: pic-local pixels as delivered by WinForms
    /// events, content coordinates inside recSPArea (pic-local plus the recVisible offset, as kept
    /// in MouseLocation), and element-local coordinates (content minus the element's rectangle),
    /// which is what element delegates receive.
    /// </summary>
    public class SPContainer
    {
        /// <summary>
        /// MouseMove handles only ScrollBars (dragging a grabbed slider) and Edges (hovering near a
        /// border); with none it does no scrolling, and ScrollBars_SetSizes shows the bars only for
        /// the ScrollBars style, so wheel scrolling also depends on that style having been active
        /// when the bar sizes were last set.
        /// </summary>
        public enum enuScrollingStyle { ScrollBars, Edges, none };

        /// <summary>
        /// While the flag is set, the NeedsToBeRedrawn setter ignores changes and Draw returns at
        /// once, so any number of Add calls and property changes can be made without repainting
        /// after each one.
        /// </summary>
        public void Building_Start()
        {
            bolBuildingcontainer = true;
        }
        /// <summary>
        /// The field is set directly and Draw is then called explicitly: had the flag already been
        /// true, going through the NeedsToBeRedrawn property would find no change and skip drawing,
        /// whereas this path always attempts a full draw once building ends.
        /// </summary>
        public void Building_Complete()
        {
            bolBuildingcontainer = false;
            bolNeedsToBeRedrawn = true;
            Draw();
        }

        /// <summary>
        /// The engine and element constructors take the container by ref, and C# does not allow
        /// 'this' to be passed by ref inside a class, so the constructor copies 'this' into this
        /// field and every ref call passes the field instead.
        /// </summary>
        private SPContainer cMyRef = null;
        /// <summary>
        /// Every element known to the container; Sub removes entries from it and the ForeColor_Dull
        /// and BackColor_Dull setters walk it to push colours onto every element.
        /// </summary>
        public List<classSweepAndPrune_Element> lstElements = new List<classSweepAndPrune_Element> ();
        public List<classSweepAndPrune_ElementFind> lstHScan = null;
        public List<classSweepAndPrune_ElementFind> lstVScan = null;
        /// <summary>
        /// Blinks the caret of a focused Textbox element every 400 ms; it runs only while txtFocus
        /// holds keyboard focus.
        /// </summary>
        private System.Windows.Forms.Timer tmrDrawCursor = new System.Windows.Forms.Timer ();
        /// <summary>
        /// Drives edge scrolling: each 300 ms tick disables the timer and replays a MouseMove at
        /// the current cursor position, which re-enables it only while the cursor still sits on a
        /// scrolling edge.
        /// </summary>
        private System.Windows.Forms.Timer tmrScroll = new System.Windows.Forms.Timer ();
        /// <summary>
        /// A single-slot semaphore that serializes MouseMove; every path in MouseMove that passes
        /// WaitOne must call Release before leaving, or the next mouse move would block forever.
        /// </summary>
        private Semaphore semMouseMove = new Semaphore (1, 1);
        private bool bolCursorState = false;
        public PictureBox pic = null;
        /// <summary>
        /// Hidden real TextBox that owns keyboard focus for the whole canvas; its key and text
        /// events are the only source of keyboard input for the container and its Textbox elements.
        /// </summary>
        public TextBox txtFocus = new TextBox ();
        private classScrollBar VScrollBar = new classScrollBar ();
        private classScrollBar HScrollBar = new classScrollBar ();
        /// <summary>
        /// Pressed state per key, indexed by the key value cast to byte; KeyDown sets an entry and
        /// KeyUp clears it.
        /// </summary>
        private bool [] bolKeyState = new bool [256];
        private ContextMenu cMnu = new ContextMenu ();

        /// <summary>
        /// Content area in content coordinates; 10 by 10 is the smallest size Draw accepts, so a
        /// fresh container can draw but reports only a tiny area until resized.
        /// </summary>
        private Rectangle _recSPArea = new Rectangle (0, 0, 10, 10);
        private Color clrForeColor_Dull = Color.Black;
        private SolidBrush sbrForeColor_Dull = new SolidBrush (Color.Black);
        private Color clrForeColor_Highlight = Color.White;
        private SolidBrush sbrForeColor_Highlight = new SolidBrush (Color.White);
        private Color clrBackColor_Dull = Color.White;
        private SolidBrush sbrBackColor_Dull = new SolidBrush (Color.White);
        private Color clrBackColor_Highlight = Color.Black;
        private SolidBrush sbrBackColor_Highlight = new SolidBrush (Color.Black);
        private Bitmap _BackgroundImage = null;
        /// <summary>
        /// Graphics for the bitmap under construction; it is only valid between Graphics.FromImage
        /// and Dispose inside Draw.
        /// </summary>
        private Graphics g = null;

        /// <summary>
        /// Pixels moved per edge-scroll step; it starts at 15, grows by 5 on each scroll timer
        /// tick, and drops back to 15 when the cursor leaves the edges, so holding the cursor at an
        /// edge accelerates scrolling.
        /// </summary>
        private int intScrollStep = 15;
        /// <summary>
        /// Raised while MouseDown copies a Textbox element's text into txtFocus, so the resulting
        /// TextChanged event is not echoed back into the element.
        /// </summary>
        private bool bolTxtFocus_IgnoreEvents = false;
        private KeyEventHandler _KeyDown = null;
        private KeyEventHandler _KeyUp = null;
        private KeyPressEventHandler _KeyPress = null;

        /// <summary>
        /// Set by callers to stop the wheel from scrolling the view at all.
        /// </summary>
        private bool bolDisableScrolling = false;
        /// <summary>
        /// Set by a wheel handler to suppress container scrolling for the current wheel event only;
        /// MouseWheel clears it after every event.
        /// </summary>
        private bool bolOverrideScrolling = false;
        private enuScrollingStyle eScrollingStyle = enuScrollingStyle.ScrollBars;

        // **************************************

        private bool bolNeedsToBeRedrawn = false;
        /// <summary>
        /// Starts true, so a new container stays in building mode (no redraws) until
        /// Building_Complete is called even if Building_Start never was.
        /// </summary>
        private bool _bolBuildingcontainer = true;
        private bool bolDockFill = false;
        private bool bolLstElements_Removed = false;
        /// <summary>
        /// Starts true so the first Draw allocates a fresh bitmap instead of copying pic.Image,
        /// which is still empty at that point.
        /// </summary>
        private bool bolRecVisibleChanged = true;
        private Rectangle _recVisible = new Rectangle ();
        /// <summary>
        /// Last mouse position in content coordinates (pic-local position plus the recVisible
        /// offset); updated only through the MouseLocation property.
        /// </summary>
        private Point _MouseLocation = new Point ();
        /// <summary>
        /// Topmost visible element under the mouse; changing it goes through the cEleUnderMouse
        /// setter, which raises leave and enter on the elements involved.
        /// </summary>
        private classSweepAndPrune_Element _cEleUnderMouse = null;
        /// <summary>
        /// Element that last received a mouse-down; keyboard forwarding and the caret blink act on
        /// it.
        /// </summary>
        private classSweepAndPrune_Element _cEleFocused = null;

        // ===========================================================================:
        // 
        // ===========================================================================:
        public SPContainer (ref PictureBox pic)
        {
            // Must run before anything below that passes cMyRef by ref, otherwise the engine and
            // elements would receive null.
            cMyRef = this;
            this.pic = pic;
            // The container's own context menu is installed on pic so that its Popup event can be
            // used to show an element-specific menu instead.
            pic.ContextMenu = cMnu;
            // Runs through the recVisible setter while still in building mode, so it clamps but
            // never draws; the size is clamped to the default 10 by 10 recSPArea, so for a 400 by
            // 300 pic the result is (0,0,10,10) until the pic is resized or the view scrolled.
            recVisible = new Rectangle (new Point (), pic.Size);

            cMnu.Popup += CMnu_Popup;
            // Events ******************************
            pic.MouseMove += MouseMove;
            pic.MouseDown += MouseDown;
            pic.MouseClick += MouseClick;
            pic.MouseDoubleClick += MouseDoubleClick;
            pic.MouseUp += MouseUP;
            pic.MouseWheel += MouseWheel;
            pic.MouseLeave += MouseLeave;
            pic.SizeChanged += SizeChanged;
            // txtFocus must be a child of pic to be able to take focus; it is then moved far
            // off-screen so it never shows while still receiving keystrokes.
            pic.Controls.Add (txtFocus);
            pic.GotFocus += Pic_GotFocus;

            txtFocus.Location = new Point (-1024, -1024);
            txtFocus.KeyDown += txtFocus_KeyDown;
            txtFocus.KeyUp += txtFocus_KeyUp;
            txtFocus.KeyPress += txtFocus_KeyPress;
            txtFocus.TextChanged += txtFocus_TextChanged;
            txtFocus.GotFocus += TxtFocus_GotFocus;
            txtFocus.LostFocus += TxtFocus_LostFocus;

            // Plain assignment rather than +=, so each scroll bar has exactly one change callback,
            // which moves recVisible.
            VScrollBar.ValueChanged = VScrollBar_ValueChanged;
            HScrollBar.ValueChanged = HScrollBar_ValueChanged;
            tmrDrawCursor.Interval = 400;
            tmrDrawCursor.Tick += TmrDrawCursor_Tick;
            // Left off here; TxtFocus_GotFocus switches it on and TxtFocus_LostFocus switches it
            // off.
            tmrDrawCursor.Enabled = false;
            tmrScroll.Interval = 300;
            // Not enabled here; only the Edges branch of MouseMove turns it on.
            tmrScroll.Tick += TmrScroll_Tick;
        }


        // ===========================================================================:
        // 
        // ===========================================================================:
        public void Add (ref Button btn_Add)
        {
            // Every typed Add overload follows the same pattern: wrap the control in a new element
            // bound to this container, stamp the same object type on both, register the element
            // with the engine, then name it and link the control back to its element through cEle.
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = btn_Add;
            btn_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.Button;
            Add (ref cNEW);
            cNEW.Name = "button";
            btn_Add.cEle = cNEW;
        }

        public void Add (ref CheckBox chx_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = chx_Add;
            chx_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.CheckBox;
            Add (ref cNEW);
            cNEW.Name = "CheckBox";
            chx_Add.cEle = cNEW;
        }

        public void Add (ref ProgressBar prb_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = prb_Add;
            prb_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.ProgressBar;
            Add (ref cNEW);
            cNEW.Name = "ProgressBar";
            prb_Add.cEle = cNEW;
        }

        public void Add (ref GroupBox grb_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = grb_Add;
            grb_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.GroupBox;
            Add (ref cNEW);
            cNEW.Name = "groupBox";
            grb_Add.cEle = cNEW;
        }

        public void Add (ref Panel pnl_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = pnl_Add;
            pnl_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.Panel;
            Add (ref cNEW);
            cNEW.Name = "Panel";
            pnl_Add.cEle = cNEW;
        }

        public void Add (ref ListBox lbx_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = lbx_Add;
            lbx_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.ListBox;
            Add (ref cNEW);
            // ListBox elements are the only ones given fixed colours at creation, white background
            // and black text, set after the element has been registered.
            cNEW.BackColor = Color.White;
            cNEW.ForeColor = Color.Black;
            cNEW.Name = "ListBox";
            lbx_Add.cEle = cNEW;
        }

        public void Add (ref getPoint gpt_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = gpt_Add;
            gpt_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.getPoint;
            Add (ref cNEW);
            cNEW.Name = "getPoint";
            gpt_Add.cEle = cNEW;
        }

        public void Add (ref getSize gsz_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = gsz_Add;
            gsz_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.getSize;
            Add (ref cNEW);
            cNEW.Name = "getSize";
            gsz_Add.cEle = cNEW;
        }

        public void Add (ref getRectangle grc_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = grc_Add;
            grc_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.getRectangle;
            Add (ref cNEW);
            cNEW.Name = "getRectangle";
            grc_Add.cEle = cNEW;
        }

        public void Add (ref Label lbl_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = lbl_Add;
            lbl_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.Label;
            Add (ref cNEW);
            cNEW.Name = "Label";
            lbl_Add.cEle = cNEW;
        }

        public void Add (ref Textbox txt_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = txt_Add;
            txt_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.TextBox;
            Add (ref cNEW);
            cNEW.Name = "TextBox";
            txt_Add.cEle = cNEW;
        }

        public void Add (ref numericUpDown nud_Add)
        {
            classSweepAndPrune_Element cNEW = new classSweepAndPrune_Element (ref cMyRef);
            cNEW.obj = nud_Add;
            nud_Add.eSP_ObjectType = cNEW.eSP_ObjectType = enuSweepPrune_ObjectType.numericUpDown;
            Add (ref cNEW);
            cNEW.Name = "numericUpDown";
            nud_Add.cEle = cNEW;
        }


        public void Add (ref classSweepAndPrune_Element cEle)
        {
            // Registration is left entirely to the engine, which receives both the element and
            // this container by ref.
            classSweepAndPrune_Engine.Add (ref cEle, ref cMyRef);
        }

        /// <summary>
        /// Removes an element and, recursively, every child in its lstEle list; nothing happens
        /// when the element is not in lstElements.
        /// </summary>
        public void Sub (ref classSweepAndPrune_Element cEle)
        {
            if (lstElements.Contains (cEle) == true)
            {
                lstElements.Remove (cEle);
                // Each pass removes the first child recursively and then drops it from lstElements
                // and from the parent's child list, so the loop ends once the child list is empty;
                // a child missing from lstElements is still taken off the parent's list.
                while (cEle.lstEle.Count > 0)
                {
                    classSweepAndPrune_Element c = cEle.lstEle.lst [0];
                    Sub (ref c);
                    lstElements.Remove (cEle.lstEle.lst [0]);
                    cEle.lstEle.lst.RemoveAt (0);
                }
                // The engine is reset at every recursion level, after that level's element and
                // children are gone.
                Reset ();
                // Forces the next Draw to repaint the background and every visible element, so the
                // removed element's pixels are painted over.
                lstElements_Removed = true;
            }
        }

        // ===========================================================================:
        // 
        // ===========================================================================:
        public bool KeyState (int KeyValue)
        {
            // The cast keeps only the low 8 bits of the key value, so any int indexes safely into
            // the 256-entry array; values above 255 share entries with lower ones, for example 300
            // reads entry 44.
            return (bolKeyState [(byte)KeyValue]);
        }

        // ===========================================================================:
        // 
        // ===========================================================================:
        private bool Cursor_Toggle ()
        {
            // Flips the caret phase and returns the new one, so successive timer ticks alternate
            // shown and hidden.
            bolCursorState = !bolCursorState;
            return (bolCursorState);
        }


        // ===========================================================================:
        // 
        // ===========================================================================:
        public void Focus ()
        {
            // Gives keyboard focus to the hidden txtFocus, the only control that feeds key events
            // into the container.
            txtFocus.Focus ();
        }


        // ===========================================================================:
        // 
        // ===========================================================================:
        private void ScrollBars_SetSizes ()
        {
            // Small steps are a tenth of a page; for a content height of 1000 starting at 0 and a
            // view 300 high, the vertical bar gets Min 0, Max 700, LargeChange 300 and SmallChange
            // 30.
            int c = 10;
            VScrollBar.Min = recSPArea.Top;
            // Max is the largest top edge the view can have while still fitting inside the
            // content, not the content's bottom.
            VScrollBar.Max = recSPArea.Bottom - recVisible.Height;
            VScrollBar.LargeChange = recVisible.Height;
            VScrollBar.SmallChange = VScrollBar.LargeChange / c;
            VScrollBar.Value = recVisible.Top;
            // A bar is shown only in ScrollBars style and only when the view is smaller than the
            // content along that axis.
            VScrollBar.Visible = (ScrollingStyle == enuScrollingStyle.ScrollBars && recVisible.Height < recSPArea.Height);
            HScrollBar.Min = recSPArea.Left;
            HScrollBar.Max = recSPArea.Right - recVisible.Width;
            HScrollBar.LargeChange = recVisible.Width;
            HScrollBar.SmallChange = HScrollBar.LargeChange / c;
            HScrollBar.Value = recVisible.Left;
            HScrollBar.Visible = (ScrollingStyle == enuScrollingStyle.ScrollBars && recVisible.Width < recSPArea.Width);
        }

        // ===========================================================================:
        // 
        // ===========================================================================:
        public Point Location
        {
            get { return (recSPArea.Location); }
            set {
                // The recSPArea setter already requests a redraw when the rectangle changes; since
                // a finished Draw clears the flag, setting it again here can trigger a second Draw
                // of the same frame.
                recSPArea = new Rectangle (value, recSPArea.Size);
                NeedsToBeRedrawn = true;
            }
        }
        public int Left
        {
            get { return (recSPArea.Left); }
            set {
                recSPArea = new Rectangle (new Point (value, recSPArea.Top), recSPArea.Size);
                NeedsToBeRedrawn = true;
            }
        }
        public int Right
        {
            // Right and Bottom are read-only; they follow from the location and size.
            get { return (recSPArea.Right); }
        }
        public int Top
        {
            get { return (recSPArea.Top); }
            set {
                recSPArea = new Rectangle (new Point (recSPArea.Left, value), recSPArea.Size);
                NeedsToBeRedrawn = true;
            }
        }
        public int Bottom
        {
            get { return (recSPArea.Bottom); }
        }
        public int Width
        {
            get { return (recSPArea.Width); }
            set {
                recSPArea = new Rectangle (recSPArea.Location, new Size (value, recSPArea.Height));
                NeedsToBeRedrawn = true;
            }
        }
        public int Height
        {
            get { return (recSPArea.Height); }
            set {
                recSPArea = new Rectangle (recSPArea.Location, new Size (recSPArea.Width, value));
                NeedsToBeRedrawn = true;
            }
        }
        public Size Size
        {
            get { return (recSPArea.Size); }
            set {
                recSPArea = new Rectangle (recSPArea.Location, value);
                NeedsToBeRedrawn = true;
            }
        }
        /// <summary>
        /// The content area in content coordinates; all the position and size properties above
        /// write through this setter.
        /// </summary>
        public Rectangle recSPArea
        {
            get { return (_recSPArea); }
            set {
                // Assigning an identical rectangle is a no-op, so no scroll bar update or redraw
                // occurs.
                if (_recSPArea.Width != value.Width || _recSPArea.Height != value.Height || _recSPArea.X != value.X || _recSPArea.Y != value.Y)
                {
                    _recSPArea = value;
                    // Scroll bar ranges depend on the area, so they are recomputed before the
                    // redraw is requested.
                    ScrollBars_SetSizes ();
                    NeedsToBeRedrawn = true;
                }
            }
        }

        // ===========================================================================:
        // 
        // ===========================================================================:
        public Rectangle recSource
        {
            // The area moved to the origin, for callers that need its size as a source rectangle
            // at 0,0.
            get { return (new Rectangle (0, 0, recSPArea.Width, recSPArea.Height)); }
        }



        // ===========================================================================:
        // Search
        // ===========================================================================:
        public List<classSweepAndPrune_Element> Search (Point pt)
        {
            // The point is in content coordinates; MouseLocation passes content-space points here
            // for hit-testing.
            return (classSweepAndPrune_Engine.Search (pt, ref cMyRef));
        }

        // ===========================================================================:
        // Search
        // ===========================================================================:
        public List<classSweepAndPrune_Element> Search (Rectangle rec)
        {
            return (classSweepAndPrune_Engine.Search (rec, ref cMyRef));
        }

        // ===========================================================================:
        // Search
        // ===========================================================================:
        public List<classSweepAndPrune_Element> Search (Point ptTL, Point ptBR)
        {
            return (classSweepAndPrune_Engine.Search (ptTL, ptBR, ref cMyRef));
        }

        // ===========================================================================:
        // Reset
        // ===========================================================================:
        public void Reset ()
        {
            // Delegates to the engine; Sub calls it after every removal.
            classSweepAndPrune_Engine.Reset (ref cMyRef);
        }

        // ===========================================================================:
        public Color ForeColor_Dull
        {
            get { return (clrForeColor_Dull); }
            set {
                // The new dull foreground is pushed to every element, then a redraw is requested.
                clrForeColor_Dull = value;
                sbrForeColor_Dull = new SolidBrush (clrForeColor_Dull);
                for (int i = 0; i < lstElements.Count; i++)
                    lstElements [i].ForeColor = ForeColor;
                NeedsToBeRedrawn = true;
            }
        }

        // ===========================================================================:
        public Color ForeColor_Highlight
        {
            get { return (clrForeColor_Highlight); }
            set {
                // Only a real change replaces the brush and triggers a redraw.
                if (ForeColor_Highlight != value)
                {
                    clrForeColor_Highlight = value;
                    sbrForeColor_Highlight = new SolidBrush (clrForeColor_Highlight);
                    NeedsToBeRedrawn = true;
                }
            }
        }

        // ===========================================================================:
        public SolidBrush sbrForeColor
        {
            // Exposes the dull foreground brush, not the highlight one.
            get { return (sbrForeColor_Dull); }
        }

        // ===========================================================================:
        public Color ForeColor
        {
            get { return (ForeColor_Dull); }
            set {
                // The inner assignment runs first, so BackColor_Highlight takes the value before
                // ForeColor_Dull does; the highlight background is always the normal foreground,
                // which inverts the colours when highlighted.
                ForeColor_Dull = BackColor_Highlight = value;
                NeedsToBeRedrawn = true;
            }
        }

        // ===========================================================================:
        public Color BackColor_Dull
        {
            get { return (clrBackColor_Dull); }
            set {
                clrBackColor_Dull = value;
                // Like ForeColor_Dull, this replaces the brush and pushes the colour to every
                // element in lstElements.
                sbrBackColor_Dull = new SolidBrush (clrBackColor_Dull);
                for (int i = 0; i < lstElements.Count; i++)
                    lstElements [i].BackColor = BackColor;
                NeedsToBeRedrawn = true;
            }
        }

        // ===========================================================================:
        public Color BackColor_Highlight
        {
            get { return (clrBackColor_Highlight); }
            set {
                if (BackColor_Highlight != value)
                {
                    clrBackColor_Highlight = value;
                    sbrBackColor_Highlight = new SolidBrush (clrBackColor_Highlight);
                    NeedsToBeRedrawn = true;
                }
            }
        }

        // ===========================================================================:
        public SolidBrush sbrBackColor
        {
            get { return (sbrBackColor_Dull); }
        }

        // ===========================================================================:
        public Color BackColor
        {
            get { return (BackColor_Dull); }
            set {
                // The mirror of ForeColor: the dull background also becomes the highlight
                // foreground, so setting ForeColor Black and BackColor White gives highlighted
                // text White on Black.
                BackColor_Dull = ForeColor_Highlight = value;
                NeedsToBeRedrawn = true;
            }
        }

        // ===========================================================================:
        public Bitmap BackgroundImage
        {
            get { return (_BackgroundImage); }
            set {
                // Compares references, so assigning the same Bitmap again does not redraw even if
                // its pixels changed.
                if (_BackgroundImage != value)
                {
                    _BackgroundImage = value;
                    NeedsToBeRedrawn = true;
                }
            }
        }

        // ===========================================================================:
        public Bitmap Image
        {
            get
            {
                // Reading Image draws first when nothing has been drawn yet or a redraw is
                // pending, so callers always get an up-to-date frame when drawing is possible.
                if (pic.Image == null || NeedsToBeRedrawn == true)
                    Draw ();
                return ((Bitmap)pic.Image);
            }
            set {
                // The previous image is disposed when a different one replaces it, so a bitmap
                // handed out by the getter must not be used after the next Draw.
                if (pic.Image != null && pic.Image != value)
                    pic.Image.Dispose ();
                pic.Image = value;
                // Goes through the NeedsToBeRedrawn property, so when the flag was set this clears
                // it and raises event_NeedsToBeRedrawn; Draw relies on this to mark the frame
                // finished.
                NeedsToBeRedrawn = false; 
            }
        }

        // ===========================================================================:
        private void DrawCursor (bool bolCursorState_Local)
        {
            // Only a focused Textbox element has a caret; for any other focused element, or none,
            // this does nothing.
            if (cEleFocused != null)
            {
                switch (cEleFocused.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleFocused.obj;
                        txt.CursorState = bolCursorState_Local;
                        txt.CursorNeedsToBeDrawn = true;
                        txt.cEle.NeedsToBeRedrawn = true;
                        break;
                }
            }
        }

        // ===========================================================================:
        public void DrawImage (Bitmap bmpImage, Rectangle recDest, Rectangle recSource)
        {
            // Uses the Graphics that exists only while Draw runs, so it may only be called from
            // inside Draw, for example from an element's eventDraw callback.
            g.DrawImage (bmpImage, recDest, recSource, GraphicsUnit.Pixel);
        }

        // ===========================================================================:
        private void Draw ()
        {
            // Skip when no redraw is pending or the container is still being built.
            if (bolNeedsToBeRedrawn == false || bolBuildingcontainer == true)
                return;
            // Skip when the content area or the PictureBox is under 10 pixels in either dimension,
            // leaving the redraw flag set so the frame is drawn later.
            if (recSPArea.Width < 10 || recSPArea.Height < 10 || pic.Width < 10 || pic.Height < 10)
                return;
            // A background image under 10 pixels in either dimension also blocks drawing.
            if (BackgroundImage != null && (BackgroundImage.Width < 10 || BackgroundImage.Height < 10))
                return;
            Bitmap bmp;
            // After a scroll a blank bitmap is drawn from scratch; otherwise the current frame is
            // copied so only flagged elements need repainting on top of it.
            if (RecVisible_Changed == true)
                bmp = new Bitmap (pic.Width, pic.Height);
            else
                bmp = new Bitmap (pic.Image);
            Rectangle recBmp = new Rectangle (0, 0, bmp.Width, bmp.Height);
            // Only elements the engine returns for the visible window are considered for drawing.
            List<classSweepAndPrune_Element> lstAll = classSweepAndPrune_Engine.Search (recVisible, ref cMyRef);

            // Ascending Index order paints higher-indexed elements last, so they appear on top;
            // MouseLocation picks the highest Index under the mouse, so hit-testing matches what
            // is visible.
            var lstAllSorted = from cEle in lstAll orderby cEle.Index select cEle;
            lstAll = lstAllSorted.ToList ();
            // Kept in the field g so DrawImage and eventDraw callbacks can paint into this same
            // bitmap during the loop below.
            g = Graphics.FromImage (bmp);
            // The background is repainted only when the whole frame is rebuilt; the part of
            // BackgroundImage under recVisible is scaled into the full bitmap, or the dull back
            // colour fills it.
            if (RecVisible_Changed == true || lstElements_Removed == true)
            {
                if (BackgroundImage != null)
                    g.DrawImage (BackgroundImage, recBmp, recVisible, GraphicsUnit.Pixel);
                else
                    g.FillRectangle (sbrBackColor, recBmp);
            }

            for (int i = 0; i < lstAll.Count; i++)
            {
                classSweepAndPrune_Element c = lstAll [i];
                // Invisible elements are never painted; visible ones are painted when they asked
                // for it or when the whole frame is being rebuilt.
                if (c.Visible == true &&
                    (c.NeedsToBeRedrawn == true || RecVisible_Changed == true || lstElements_Removed == true))
                {
                    switch (c.eSP_ObjectType)
                    {
                        // Every built-in element type draws the same way: its whole prepared Image
                        // is scaled into its recDraw rectangle, and elements without an Image are
                        // skipped.
                        case enuSweepPrune_ObjectType.Label:
                            Label lbl = (Label)c.obj;
                            if (lbl != null && lbl.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, lbl.Image.Width, lbl.Image.Height);
                                g.DrawImage (lbl.Image, lbl.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.ProgressBar:
                            ProgressBar pbr = (ProgressBar)c.obj;
                            if (pbr != null && pbr.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, pbr.Image.Width, pbr.Image.Height);
                                g.DrawImage (pbr.Image, pbr.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.CheckBox:
                            CheckBox chx = (CheckBox)c.obj;
                            if (chx != null && chx.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, chx.Image.Width, chx.Image.Height);
                                g.DrawImage (chx.Image, chx.recDraw, recImage, GraphicsUnit.Pixel);

                            }
                            break;

                        case enuSweepPrune_ObjectType.Button:
                            Button btn = (Button)c.obj;
                            if (btn != null && btn.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, btn.Image.Width, btn.Image.Height);
                                g.DrawImage (btn.Image, btn.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.TextBox:
                            Textbox txt = (Textbox)c.obj;
                            if (txt != null && txt.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, txt.Image.Width, txt.Image.Height);
                                g.DrawImage (txt.Image, txt.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.numericUpDown:
                            numericUpDown nud = (numericUpDown)c.obj;
                            if (nud != null && nud.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, nud.Image.Width, nud.Image.Height);
                                g.DrawImage (nud.Image, nud.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.GroupBox:
                            GroupBox grb = (GroupBox)c.obj;
                            if (grb != null && grb.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, grb.Image.Width, grb.Image.Height);
                                g.DrawImage (grb.Image, grb.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.Panel:
                            Panel pnl = (Panel)c.obj;
                            if (pnl != null && pnl.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, pnl.Image.Width, pnl.Image.Height);
                                g.DrawImage (pnl.Image, pnl.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.ListBox:
                            ListBox lbx = (ListBox)c.obj;
                            if (lbx != null && lbx.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, lbx.Image.Width, lbx.Image.Height);
                                g.DrawImage (lbx.Image, lbx.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.getPoint:
                            getPoint gpt = (getPoint)c.obj;
                            if (gpt != null && gpt.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, gpt.Image.Width, gpt.Image.Height);
                                g.DrawImage (gpt.Image, gpt.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.getSize:
                            getSize gsz = (getSize)c.obj;
                            if (gsz != null && gsz.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, gsz.Image.Width, gsz.Image.Height);
                                g.DrawImage (gsz.Image, gsz.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        case enuSweepPrune_ObjectType.getRectangle:
                            getRectangle grc = (getRectangle)c.obj;
                            if (grc != null && grc.Image != null)
                            {
                                Rectangle recImage = new Rectangle (0, 0, grc.Image.Width, grc.Image.Height);
                                g.DrawImage (grc.Image, grc.recDraw, recImage, GraphicsUnit.Pixel);
                            }
                            break;

                        // A user-defined element paints itself through eventDraw (using DrawImage
                        // to reach this bitmap); without a callback its recDraw area is filled
                        // with its back colour.
                        case enuSweepPrune_ObjectType.UserDefined:
                            if (c.eventDraw != null)
                                c.eventDraw (c, new EventArgs ());
                            else
                                g.FillRectangle (new SolidBrush (c.BackColor), c.recDraw);
                            break;

                        default:
                            // Reached only for an object type with no case above; a message box is
                            // shown and drawing continues.
                            MessageBox.Show ("SPObjects.classSweepAndPrune.Draw() : this should not happen");
                            break;
                    }
                }
            }
            // Draw Scrollbars
            if (ScrollingStyle == enuScrollingStyle.ScrollBars)
            {
                // The horizontal bar runs along the bottom of the bitmap; its slider position and
                // length are the view's offset and width scaled down by the content width.
                if (HScrollBar.Visible == true)
                {
                    HScrollBar.recDraw = new Rectangle (0, bmp.Height - HScrollBar.Thickness, bmp.Width, HScrollBar.Thickness);
                    // For content width 1000, view width 250 and Value minus Min 500, the slider
                    // starts at 500/1000*250 = 125 and is (int)(250/1000*250) = 62 pixels long.
                    HScrollBar.recSliderDraw = new Rectangle ((int)((HScrollBar.Value - HScrollBar.Min) / (double)recSPArea.Width * recVisible.Width), HScrollBar.recDraw.Top, (int)((HScrollBar.LargeChange / (double)recSPArea.Width) * recVisible.Width), HScrollBar.Thickness);
                    g.FillRectangle (Brushes.Gray, HScrollBar.recDraw);
                    g.FillRectangle (Brushes.DarkGray, HScrollBar.recSliderDraw);
                }
                if (VScrollBar.Visible == true)
                {
                    VScrollBar.recDraw = new Rectangle (bmp.Width - VScrollBar.Thickness, 0, VScrollBar.Thickness, bmp.Height);
                    // The vertical slider uses the same scaling with heights: its top is the
                    // scroll offset times view height over content height, and its length the page
                    // size scaled the same way.
                    VScrollBar.recSliderDraw = new Rectangle (VScrollBar.recDraw.Left, (int)((VScrollBar.Value - VScrollBar.Min) / (double)recSPArea.Height * recVisible.Height), VScrollBar.Thickness, (int)((VScrollBar.LargeChange / (double)recSPArea.Height) * recVisible.Height));
                    g.FillRectangle (Brushes.Gray, VScrollBar.recDraw);
                    g.FillRectangle (Brushes.DarkGray, VScrollBar.recSliderDraw);
                }
            }
            // The Graphics is released before the bitmap is handed over; the Image setter then
            // disposes the old frame and clears the redraw flag.
            g.Dispose ();
            Image = bmp;
            pic.Refresh ();
            // Cleared only after a frame is complete, so an early return above keeps a pending
            // full rebuild for the next Draw.
            RecVisible_Changed = lstElements_Removed = false;
        }


        // ===========================================================================:
        private void Pic_GotFocus (object sender, EventArgs e)
        {
            // Clicking the canvas routes keyboard focus to the hidden text box.
            txtFocus.Focus ();
        }


        // ===========================================================================:
        private void VScrollBar_ValueChanged (object sender, EventArgs e)
        {
            // The scroll bar value is the view's new top edge; the recVisible setter clamps it and
            // redraws.
            recVisible = new Rectangle (recVisible.Left, VScrollBar.Value, recVisible.Width, recVisible.Height);
        }

        // ===========================================================================:
        private void HScrollBar_ValueChanged (object sender, EventArgs e)
        {
            // The horizontal value becomes the view's left edge, clamped and redrawn by the
            // recVisible setter.
            recVisible = new Rectangle (HScrollBar.Value, recVisible.Top, recVisible.Width, recVisible.Height);
        }

        // ===========================================================================:
        private void SizeChanged (object sender, EventArgs e)
        {
            // The view keeps its position and takes the new PictureBox size; the setter clamps it
            // to the content area.
            recVisible = new Rectangle (recVisible.Location, pic.Size);
        }

        // ===========================================================================:
        private void CMnu_Popup (object sender, EventArgs e)
        {
            // When the element under the mouse has its own menu, the container's menu is emptied
            // and the element's menu is shown instead, placed at the mouse position plus the area
            // offset.
            if (cEleUnderMouse != null)
                if (cEleUnderMouse.ContextMenu != null)
                {
                    ContextMenu cMnu = (ContextMenu)sender;
                    cMnu.MenuItems.Clear ();
                    cEleUnderMouse.ContextMenu.Show (pic, new Point (recSPArea.Left + MouseLocation.X, recSPArea.Top + MouseLocation.Y));
                }
        }

        // ===========================================================================:
        private void TmrDrawCursor_Tick (object sender, EventArgs e)
        {
            // Each tick flips the caret and redraws it, but only while some element is focused.
            if (cEleFocused != null)
            {
                DrawCursor (Cursor_Toggle ());
            }
        }

        // ===========================================================================:
        private void TxtFocus_LostFocus (object sender, EventArgs e)
        {
            // Stops blinking and leaves the caret hidden when the canvas loses keyboard focus.
            tmrDrawCursor.Enabled = false;
            DrawCursor (false);
        }

        // ===========================================================================:
        private void TxtFocus_GotFocus (object sender, EventArgs e)
        {
            // Blinking resumes whenever txtFocus regains focus.
            tmrDrawCursor.Enabled = true;
        }

        // ===========================================================================:
        private void txtFocus_KeyDown (object sender, KeyEventArgs e)
        {
            // Key state is recorded before dispatch, so handlers can already query KeyState for
            // this key.
            bolKeyState [(byte)e.KeyValue] = true;
            if (cEleFocused != null)
            {
                switch (cEleFocused.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleFocused.obj;
                        // The element's caret is synced to the hidden text box's caret before its
                        // handler runs.
                        txt.SelectionStart = txtFocus.SelectionStart;
                        if (txt.KeyDown != null)
                            txt.KeyDown (txt, e);
                        // Returning here means the container's own KeyDown is not raised while a
                        // Textbox element has focus; other focused types fall through to it.
                        return;
                }
            }
            // Container-level handler, reached when no element or a non-Textbox element is
            // focused.
            if (KeyDown != null)
                KeyDown (this, e);
        }

        // ===========================================================================:
        private void txtFocus_KeyUp (object sender, KeyEventArgs e)
        {
            // Clears the state recorded by KeyDown before any handler runs.
            bolKeyState [(byte)e.KeyValue] = false;
            if (cEleFocused != null)
            {
                switch (cEleFocused.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleFocused.obj;
                        // Both caret and selection are copied, since key-up follows navigation
                        // keys that may have moved or extended the selection.
                        txt.SelectionStart = txtFocus.SelectionStart;
                        txt.SelectionLength = txtFocus.SelectionLength;
                        if (txt.KeyUp != null)
                            txt.KeyUp (txt, e);
                        return;
                }
            }
            if (KeyUp != null)
                KeyUp (this, e);
        }

        // ===========================================================================:
        private void txtFocus_KeyPress (object sender, KeyPressEventArgs e)
        {
            if (cEleFocused != null)
            {
                switch (cEleFocused.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleFocused.obj;
                        // The element gets a new event args object, so setting Handled there does
                        // not affect the original keystroke.
                        if (txt.KeyPress != null)
                            txt.KeyPress (txt, new KeyPressEventArgs (e.KeyChar));
                        return;
                }
            }
            if (KeyPress != null)
            {
                KeyPress (this, e);
            }
        }

        // ===========================================================================:
        private void txtFocus_TextChanged (object sender, EventArgs e)
        {
            // Set while MouseDown loads text into txtFocus, so that load is not copied back into
            // the element.
            if (bolTxtFocus_IgnoreEvents == true)
                return;
            if (cEleFocused != null)
            {
                switch (cEleFocused.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleFocused.obj;

                        // This event handler can add/remove characters 
                        // from the Textbox (to bring it in sync with txtFocus)
                        txt.Text = txtFocus.Text;
                        if (txt.TextChanged != null)
                            txt.TextChanged (txt, e);

                        // And finally redraw if it was changed.    
                        txt.cEle.NeedsToBeRedrawn = true;

                        break;
                }
            }
        }

        // ===========================================================================:
        private MouseEventArgs MouseEventArgs_Shift (MouseEventArgs e_In, classSweepAndPrune_Element cEle)
        {
            // Converts a pic-local mouse event into element-local coordinates; with the view
            // scrolled to X 200, the mouse at X 50 and the element's left edge at 220, the element
            // sees X 30.
            return (new MouseEventArgs (e_In.Button, e_In.Clicks, recVisible.Left + e_In.X - cEle.recSP.Left, recVisible.Top + e_In.Y - cEle.recSP.Top, e_In.Delta));
        }


        // ===========================================================================:
        private Point Point_Shift (classSweepAndPrune_Element cEle)
        {
            // Uses MouseLocation, which is already in content coordinates, so only the element's
            // offset is subtracted.
            return (new Point (MouseLocation.X - cEle.recSP.Left, MouseLocation.Y - cEle.recSP.Top));
        }


        // ===========================================================================:
        public void MouseClick (object sender, MouseEventArgs e)
        {
            // Scroll bar tracks take precedence over elements: a click on a visible bar never
            // reaches the element below it.
            Point ptMouse = new Point (e.X, e.Y);
            if (VScrollBar.Visible == true && classSPMath.PointIsInsideARectangle (ptMouse, VScrollBar.recDraw))
            {
                // Clicking the track above or below the slider steps one way or the other; a click
                // on the slider itself does nothing here, since dragging is handled by MouseDown
                // and MouseMove.
                if (ptMouse.Y < VScrollBar.recSliderDraw.Top)
                {
                    VScrollBar.StepUp ();
                }
                else if (ptMouse.Y > VScrollBar.recSliderDraw.Bottom)
                {
                    VScrollBar.StepDown ();
                }
            }
            else if (HScrollBar.Visible == true && classSPMath.PointIsInsideARectangle (ptMouse, HScrollBar.recDraw))
            {
                if (ptMouse.X < HScrollBar.recSliderDraw.Left)
                {
                    HScrollBar.StepUp ();
                }
                else if (ptMouse.X > HScrollBar.recSliderDraw.Right)
                {
                    HScrollBar.StepDown ();
                }
            }
            else if (cEleUnderMouse != null)
            {
                switch (cEleUnderMouse.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)cEleUnderMouse.obj;
                        if (btn.MouseClick != null)
                            btn.MouseClick (btn, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chx = (CheckBox)cEleUnderMouse.obj;
                        if (chx.MouseClick != null)
                            chx.MouseClick (chx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        // The checkbox toggles after its click handler runs and only when enabled,
                        // so the handler sees the state from before the click.
                        if (chx.Enabled == true)
                            chx.Checked = !chx.Checked;
                        break;

                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpt = (getPoint)cEleUnderMouse.obj;
                        if (gpt.MouseClick != null)
                            gpt.MouseClick (gpt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grc = (getRectangle)cEleUnderMouse.obj;
                        if (grc.MouseClick != null)
                            grc.MouseClick (grc, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsz = (getSize)cEleUnderMouse.obj;
                        if (gsz.MouseClick != null)
                            gsz.MouseClick (gsz, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grb = (GroupBox)cEleUnderMouse.obj;
                        if (grb.MouseClick != null)
                            grb.MouseClick (grb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)cEleUnderMouse.obj;
                        if (lbl.MouseClick != null)
                            lbl.MouseClick (lbl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lbx = (ListBox)cEleUnderMouse.obj;
                        // The list box's built-in click handling runs before any user handler,
                        // which therefore sees the updated state.
                        lbx.lbx_MouseClick (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        if (lbx.MouseClick != null)
                            lbx.MouseClick (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)cEleUnderMouse.obj;
                        if (nud.MouseClick != null)
                            nud.MouseClick (nud, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Panel:
                        Panel pnl = (Panel)cEleUnderMouse.obj;
                        if (pnl.MouseClick != null)
                            pnl.MouseClick (pnl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar prb = (ProgressBar)cEleUnderMouse.obj;
                        if (prb.MouseClick != null)
                            prb.MouseClick (prb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleUnderMouse.obj;
                        if (txt.MouseClick != null)
                            txt.MouseClick (txt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        // User-defined elements receive no click dispatch from the container.
                        break;

                    default:
                        MessageBox.Show ("SPObjects.SPContainer.MouseDoubleClick() default : this should not happen");
                        break;
                }
            }
        }


        // ===========================================================================:
        public void MouseDoubleClick (object sender, MouseEventArgs e)
        {
            // Unlike MouseClick, double-clicks do not check the scroll bars and always go to the
            // element under the mouse.
            if (cEleUnderMouse != null)
            {
                switch (cEleUnderMouse.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)cEleUnderMouse.obj;
                        if (btn.MouseDoubleClick != null)
                            btn.MouseDoubleClick (btn, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chx = (CheckBox)cEleUnderMouse.obj;
                        if (chx.MouseDoubleClick != null)
                            chx.MouseDoubleClick (chx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpt = (getPoint)cEleUnderMouse.obj;
                        if (gpt.MouseDoubleClick != null)
                            gpt.MouseDoubleClick (gpt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grc = (getRectangle)cEleUnderMouse.obj;
                        if (grc.MouseDoubleClick != null)
                            grc.MouseDoubleClick (grc, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsz = (getSize)cEleUnderMouse.obj;
                        if (gsz.MouseDoubleClick != null)
                            gsz.MouseDoubleClick (gsz, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grb = (GroupBox)cEleUnderMouse.obj;
                        if (grb.MouseDoubleClick != null)
                            grb.MouseDoubleClick (grb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)cEleUnderMouse.obj;
                        if (lbl.MouseDoubleClick != null)
                            lbl.MouseDoubleClick (lbl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lbx = (ListBox)cEleUnderMouse.obj;
                        if (lbx.MouseDoubleClick != null)
                            lbx.MouseDoubleClick (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)cEleUnderMouse.obj;
                        if (nud.MouseDoubleClick != null)
                            nud.MouseDoubleClick (nud, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Panel:
                        Panel pnl = (Panel)cEleUnderMouse.obj;
                        if (pnl.MouseDoubleClick != null)
                            pnl.MouseDoubleClick (pnl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar prb = (ProgressBar)cEleUnderMouse.obj;
                        if (prb.MouseDoubleClick != null)
                            prb.MouseDoubleClick (prb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleUnderMouse.obj;
                        if (txt.MouseDoubleClick != null)
                            txt.MouseDoubleClick (txt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        break;

                    default:
                        MessageBox.Show ("SPObjects.SPContainer.MouseDoubleClick() default : this should not happen");
                        break;
                }
            }
        }

        /// <summary>
        /// Determines the location of the mouse relative to the given control.
        /// </summary>
        /// <param name="ctrl">The control the mouse location is measured against.</param>
        /// <returns>The location of the mouse relative to the control.</returns>
        public static Point MouseRelTo (Control ctrl)
        {
            // Starts from the mouse position in screen coordinates and subtracts the location of
            // the control and each of its parents.
            Point toReturn = Control.MousePosition;

            while (ctrl != null)
            {
                toReturn.X -= ctrl.Location.X;
                toReturn.Y -= ctrl.Location.Y;

                if (ctrl.Parent == null) // is form
                {
                    // Only a Form is checked for a border; if the top-level control is not a Form
                    // the cast fails and the exception is swallowed, leaving the position as
                    // computed.
                    try
                    {
                        Form f = (Form)ctrl;
                        if (f.FormBorderStyle != FormBorderStyle.None)
                            toReturn.Y -= 25; // the form border is 25 px high
                    }
                    catch (Exception) { }
                }
                ctrl = ctrl.Parent;
            }

            return toReturn;
        }

        // ===========================================================================:
        private void TmrScroll_Tick (object sender, EventArgs e)
        {
            // The timer is one-shot: it stops itself, and the replayed MouseMove re-enables it
            // only if the cursor is still on a scrolling edge.
            tmrScroll.Enabled = false;
            Point ptMouse = MouseRelTo (pic);
            MouseMove (pic, new MouseEventArgs (MouseButtons.None, 0, ptMouse.X, ptMouse.Y, 0));
            // Each tick while the cursor stays on an edge makes the next step 5 pixels larger;
            // MouseMove resets it to 15 once no edge is hit.
            intScrollStep += 5;
        }


        // ===========================================================================:
        public void MouseMove (object sender, MouseEventArgs e)
        {
            if (Image == null) return; // this is the best way to ensure everything is drawn
            // Serializes the scrolling and hit-testing below, including moves replayed by the
            // scroll timer.
            semMouseMove.WaitOne ();
            Point ptMouse = new Point (e.X, e.Y);
            // The new view starts as a copy of the current one and is committed only at the end of
            // the Edges branch.
            Rectangle recVisible_New = new Rectangle (recVisible.Left, recVisible.Top, recVisible.Width, recVisible.Height);
            bool bolScroll = false;
            switch (ScrollingStyle)
            {
                case enuScrollingStyle.Edges:
                    // The edge band is 15 pixels wide on each side of the PictureBox.
                    int d = 15;
                    {
                        // Scrolling left is only attempted when the view is not already at the
                        // content's left edge; the right edge is checked the same way.
                        if (ptMouse.X < d && recVisible.Left > recSPArea.Left)
                        {
                            recVisible_New.Location = new Point (recVisible.X - intScrollStep, recVisible.Y);
                            bolScroll = true;
                        }
                        else if (ptMouse.X > pic.Width - d && recVisible.Right < recSPArea.Right)
                        {
                            recVisible_New.Location = new Point (recVisible.X + intScrollStep, recVisible.Y);
                            bolScroll = true;
                        }
                        // The new view is held inside the content horizontally before vertical
                        // scrolling is considered; the recVisible setter clamps it again.
                        if (recVisible_New.Left < recSPArea.Left)
                            recVisible_New.X = recSPArea.Left;
                        if (recVisible_New.Right > recSPArea.Right)
                            recVisible_New.X = recSPArea.Right;
                        if (ptMouse.Y < d && recVisible.Y > recSPArea.Top)
                        {
                            recVisible_New.Location = new Point (recVisible.X, recVisible.Y - intScrollStep);
                            bolScroll = true;
                        }
                        else if (ptMouse.Y > recVisible.Height - d && recVisible.Bottom < recSPArea.Bottom)
                        {
                            recVisible_New.Location = new Point (recVisible.X, recVisible.Y + intScrollStep);
                            bolScroll = true;
                        }
                        // With the cursor off every edge, the step returns to its starting size.
                        if (bolScroll == false)
                            intScrollStep = 15;
                        if (recVisible_New.Top < recSPArea.Top)
                            recVisible_New.Y = recSPArea.Top;
                        if (recVisible_New.Bottom > recSPArea.Bottom)
                            recVisible_New.Y = recSPArea.Bottom;
                        // Commits the move through the setter, which clamps, updates the bars and
                        // redraws.
                        recVisible = recVisible_New;
                        // The scroll timer keeps replaying moves only while scrolling is
                        // happening.
                        tmrScroll.Enabled = bolScroll;
                    }
                    break;

                case enuScrollingStyle.ScrollBars:
                    // While a slider is grabbed the mouse drags the view and is not passed on to
                    // any element.
                    if (VScrollBar.Visible == true && VScrollBar.Grabbed == true)
                    {
                        ScrollBars_SetSizes ();
                        double dYDif = ptMouse.Y - VScrollBar.ptGrab.Y;
                        // ptGrab is the cursor's offset inside the slider at grab time, so dYDif
                        // is the new slider top; with a 250-pixel track, 1000 pixels of content
                        // and dYDif 125, Value becomes Min + 500.
                        VScrollBar.Value = VScrollBar.Min + (int)((dYDif / VScrollBar.recDraw.Height) * recSPArea.Height);
                        // Early returns must release the semaphore themselves.
                        semMouseMove.Release ();
                        return;
                    }
                    if (HScrollBar.Visible == true && HScrollBar.Grabbed == true)
                    {
                        // Horizontal dragging uses the same mapping as the vertical drag, scaled
                        // by the track width.
                        double dXDif = ptMouse.X - HScrollBar.ptGrab.X;
                        HScrollBar.Value = HScrollBar.Min + (int)((dXDif / HScrollBar.recDraw.Width) * recSPArea.Width);
                        semMouseMove.Release ();
                        return;
                    }
                    break;
            }

            // Converts to content coordinates; the setter hit-tests and may change cEleUnderMouse,
            // raising leave and enter before the move is passed on below.
            MouseLocation = new Point (ptMouse.X + recVisible.X, ptMouse.Y + recVisible.Y);
            if (cEleUnderMouse != null)
            {
                switch (cEleUnderMouse.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)cEleUnderMouse.obj;
                        if (btn.MouseMove != null)
                            btn.MouseMove (btn, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chx = (CheckBox)cEleUnderMouse.obj;
                        if (chx.MouseMove != null)
                            chx.MouseMove (chx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpt = (getPoint)cEleUnderMouse.obj;
                        if (gpt.MouseMove != null)
                            gpt.MouseMove (gpt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grc = (getRectangle)cEleUnderMouse.obj;
                        if (grc.MouseMove != null)
                            grc.MouseMove (grc, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsz = (getSize)cEleUnderMouse.obj;
                        if (gsz.MouseMove != null)
                            gsz.MouseMove (gsz, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grb = (GroupBox)cEleUnderMouse.obj;
                        if (grb.MouseMove != null)
                            grb.MouseMove (grb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)cEleUnderMouse.obj;
                        if (lbl.MouseMove != null)
                            lbl.MouseMove (lbl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lbx = (ListBox)cEleUnderMouse.obj;
                        // The list box's built-in move handling runs before the user handler.
                        lbx.lbx_MouseMove (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        if (lbx.MouseMove != null)
                            lbx.MouseMove (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)cEleUnderMouse.obj;
                        // The numeric control is told where the mouse is in its own coordinates so
                        // it can highlight the part under the cursor.
                        nud.Highlight (Point_Shift (cEleUnderMouse));
                        if (nud.MouseMove != null)
                            nud.MouseMove (nud, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Panel:
                        Panel pnl = (Panel)cEleUnderMouse.obj;
                        if (pnl.MouseMove != null)
                            pnl.MouseMove (pnl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar prb = (ProgressBar)cEleUnderMouse.obj;
                        if (prb.MouseMove != null)
                            prb.MouseMove (prb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;


                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleUnderMouse.obj;
                        {
                            // Dragging with the left button over a Textbox extends the selection
                            // from the character index stored at mouse-down to the character under
                            // the cursor.
                            if (e.Button == MouseButtons.Left && cEleFocused != null)
                            {
                                Point pt = new Point (MouseLocation.X - cEleFocused.rec.Left, MouseLocation.Y - cEleFocused.rec.Top);
                                Size sz = TextRenderer.MeasureText (txtFocus.Text, txtFocus.Font);
                                // A point past the measured text width selects to the end of the
                                // text; otherwise the hidden box maps the point to a character
                                // index.
                                int indexMouseDown_This = (pt.X > sz.Width) ? txtFocus.Text.Length : txtFocus.GetCharIndexFromPosition (pt);
                                // The selection length is the distance between the two indices,
                                // whichever way the drag went; for indexMouseDown 7 and the cursor
                                // on index 3 it is 4.
                                txtFocus.SelectionLength = txt.SelectionLength = Math.Abs (txt.indexMouseDown - indexMouseDown_This);

                                // The selection always starts at the smaller index, so dragging
                                // left from 7 to 3 gives start 3, length 4.
                                if (indexMouseDown_This < txt.indexMouseDown)
                                {
                                    txtFocus.SelectionStart = txt.SelectionStart = indexMouseDown_This;
                                }
                                else
                                    txtFocus.SelectionStart = txt.SelectionStart = txt.indexMouseDown;
                                // The text is redrawn first, then the selection on top of it.
                                txt.Draw ();
                                txt.DrawSelection ();
                            }

                            if (txt.MouseMove != null)
                                txt.MouseMove (txt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        }
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        break;

                    default:
                        MessageBox.Show ("SPObjects.SPContainer.MouseMove.set() default:  this should not happen");
                        break;
                }
            }
            // Release on the normal path, matching the WaitOne above.
            semMouseMove.Release ();
        }


        // ===========================================================================:
        public void MouseDown (object sender, MouseEventArgs e)
        {
            // LostFocus and GotFocus are raised here, once each and only when the focus moves:
            // the focus is not moved through the cEleFocused setter, which would raise them again
            bool bolFocusChanged = (cEleFocused != cEleUnderMouse);
            // The old focused element hears LostFocus only when the click lands on a different
            // element; its other per-type handling still runs when focus stays put.
            if (cEleFocused != null)
            {
                switch (cEleFocused.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button:
                        Button btn1 = (Button)cEleFocused.obj;
                        if (btn1.LostFocus != null && bolFocusChanged)
                            btn1.LostFocus (btn1, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chx = (CheckBox)cEleFocused.obj;
                        if (chx.LostFocus != null && bolFocusChanged)
                            chx.LostFocus (chx, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpt = (getPoint)cEleFocused.obj;
                        if (gpt.LostFocus != null && bolFocusChanged)
                            gpt.LostFocus (gpt, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grc = (getRectangle)cEleFocused.obj;
                        if (grc.LostFocus != null && bolFocusChanged)
                            grc.LostFocus (grc, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsz = (getSize)cEleFocused.obj;
                        if (gsz.LostFocus != null && bolFocusChanged)
                            gsz.LostFocus (gsz, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grb = (GroupBox)cEleFocused.obj;
                        if (grb.LostFocus != null && bolFocusChanged)
                            grb.LostFocus (grb, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)cEleFocused.obj;
                        if (lbl.LostFocus != null && bolFocusChanged)
                            lbl.LostFocus (lbl, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lbx = (ListBox)cEleFocused.obj;
                        if (lbx.LostFocus != null && bolFocusChanged)
                            lbx.LostFocus (lbx, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)cEleFocused.obj;
                        if (nud.LostFocus != null && bolFocusChanged)
                            nud.LostFocus (nud, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.Panel:
                        Panel pnl = (Panel)cEleFocused.obj;
                        if (pnl.LostFocus != null && bolFocusChanged)
                            pnl.LostFocus (pnl, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar prb = (ProgressBar)cEleFocused.obj;
                        if (prb.LostFocus != null && bolFocusChanged)
                            prb.LostFocus (prb, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleFocused.obj;
                        // A Textbox losing the click hides its caret and saves the hidden box's
                        // caret and selection before focus moves on.
                        DrawCursor (false);
                        txt.SelectionStart = txtFocus.SelectionStart;
                        txt.SelectionLength = txtFocus.SelectionLength;
                        if (txt.LostFocus != null && bolFocusChanged)
                            txt.LostFocus (txt, new EventArgs ());
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        break;

                    default:
                        MessageBox.Show ("SPObjects.SPContainer.MouseClick() LostFocus default : this should not happen");
                        break;
                }
            }

            // Writes the backing field so the cEleFocused setter's own focus events are not raised
            // a second time.
            if (bolFocusChanged) _cEleFocused = cEleUnderMouse;
            // The element now focused also receives MouseDown, and GotFocus first when focus
            // actually moved.
            if (cEleFocused != null)
            {
                switch (cEleFocused.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button:
                        Button btn1 = (Button)cEleFocused.obj;
                        if (btn1.GotFocus != null && bolFocusChanged)
                            btn1.GotFocus (btn1, new EventArgs ());
                        if (btn1.MouseDown != null)
                            btn1.MouseDown (btn1, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chx = (CheckBox)cEleFocused.obj;
                        if (chx.GotFocus != null && bolFocusChanged)
                            chx.GotFocus (chx, new EventArgs ());
                        if (chx.MouseDown != null)
                            chx.MouseDown (chx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpt = (getPoint)cEleFocused.obj;
                        if (gpt.GotFocus != null && bolFocusChanged)
                            gpt.GotFocus (gpt, new EventArgs ());
                        if (gpt.MouseDown != null)
                            gpt.MouseDown (gpt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grc = (getRectangle)cEleFocused.obj;
                        if (grc.GotFocus != null && bolFocusChanged)
                            grc.GotFocus (grc, new EventArgs ());
                        if (grc.MouseDown != null)
                            grc.MouseDown (grc, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsz = (getSize)cEleFocused.obj;
                        if (gsz.GotFocus != null && bolFocusChanged)
                            gsz.GotFocus (gsz, new EventArgs ());
                        if (gsz.MouseDown != null)
                            gsz.MouseDown (gsz, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grb = (GroupBox)cEleFocused.obj;
                        if (grb.GotFocus != null && bolFocusChanged)
                            grb.GotFocus (grb, new EventArgs ());
                        if (grb.MouseDown != null)
                            grb.MouseDown (grb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)cEleFocused.obj;
                        if (lbl.GotFocus != null && bolFocusChanged)
                            lbl.GotFocus (lbl, new EventArgs ());
                        if (lbl.MouseDown != null)
                            lbl.MouseDown (lbl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lbx = (ListBox)cEleFocused.obj;
                        // The list box's built-in mouse-down runs before its focus and user
                        // handlers.
                        lbx.lbx_MouseDown (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        if (lbx.GotFocus != null && bolFocusChanged)
                            lbx.GotFocus (lbx, new EventArgs ());
                        if (lbx.MouseDown != null)
                            lbx.MouseDown (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)cEleFocused.obj;
                        if (nud.GotFocus != null && bolFocusChanged)
                            nud.GotFocus (nud, new EventArgs ());
                        if (nud.MouseDown != null)
                            nud.MouseDown (nud, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Panel:
                        Panel pnl = (Panel)cEleFocused.obj;
                        if (pnl.GotFocus != null && bolFocusChanged)
                            pnl.GotFocus (pnl, new EventArgs ());
                        if (pnl.MouseDown != null)
                            pnl.MouseDown (pnl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar prb = (ProgressBar)cEleFocused.obj;
                        if (prb.GotFocus != null && bolFocusChanged)
                            prb.GotFocus (prb, new EventArgs ());
                        if (prb.MouseDown != null)
                            prb.MouseDown (prb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleFocused.obj;
                        // Loading the element's text and font into txtFocus would raise
                        // TextChanged; the flag keeps that from writing back into the element.
                        bolTxtFocus_IgnoreEvents = true;
                        txtFocus.Text = txt.Text;
                        txtFocus.Font = txt.Font;
                        // Converts the content-space mouse position into the Textbox element's
                        // local coordinates.
                        Point pt = new Point (MouseLocation.X - cEleFocused.rec.Left, MouseLocation.Y - cEleFocused.rec.Top);
                        Size sz = TextRenderer.MeasureText (txtFocus.Text, txtFocus.Font);
                        // The click position becomes the anchor for later drag selection in
                        // MouseMove; a click past the end of the text anchors at the text length.
                        txt.indexMouseDown = (pt.X > sz.Width) ? txtFocus.Text.Length : txtFocus.GetCharIndexFromPosition (pt);
                        txtFocus.SelectionStart = txt.SelectionStart = txt.indexMouseDown;
                        txtFocus.SelectionLength = txt.SelectionLength = 0;
                        // The hidden box is made 20 pixels wider than the element, so character
                        // positions can be looked up across the element's full width.
                        txtFocus.Width = txt.recSPArea.Width + 20;
                        // Keyboard input now goes to txtFocus, and its GotFocus starts the caret
                        // timer.
                        txtFocus.Focus ();
                        // Cleared before the element's handlers run, so text edits made by those
                        // handlers are synced normally.
                        bolTxtFocus_IgnoreEvents = false;
                        if (txt.GotFocus != null && bolFocusChanged)
                            txt.GotFocus (txt, new EventArgs ());
                        if (txt.MouseDown != null)
                            txt.MouseDown (txt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        break;

                    default:
                        MessageBox.Show ("SPObjects.SPContainer.MouseClick() GotFocus default : this should not happen");
                        break;
                }
            }

            Point ptMouse = new Point (e.X, e.Y);
            // A press on a visible slider grabs it, remembering where inside the slider the cursor
            // is so the drag keeps that offset.
            if (VScrollBar.Visible == true && classSPMath.PointIsInsideARectangle (ptMouse, VScrollBar.recSliderDraw))
            {
                VScrollBar.Grabbed = true;
                // The grab offset is the cursor minus the slider's top-left corner.
                VScrollBar.ptGrab = classSPMath.SubTwoPoints (ptMouse, VScrollBar.recSliderDraw.Location);
            }
            if (HScrollBar.Visible == true && classSPMath.PointIsInsideARectangle (ptMouse, HScrollBar.recSliderDraw))
            {
                HScrollBar.Grabbed = true;
                HScrollBar.ptGrab = classSPMath.SubTwoPoints (ptMouse, HScrollBar.recSliderDraw.Location);
            }
        }

        // ===========================================================================:
        public void MouseUP (object sender, MouseEventArgs e)
        {
            // Button release is passed to the element under the mouse, which may differ from the
            // one that received the press.
            if (cEleUnderMouse != null)
            {
                switch (cEleUnderMouse.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)cEleUnderMouse.obj;
                        if (btn.MouseUp != null)
                            btn.MouseUp (btn, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chx = (CheckBox)cEleUnderMouse.obj;
                        if (chx.MouseUp != null)
                            chx.MouseUp (chx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpt = (getPoint)cEleUnderMouse.obj;
                        if (gpt.MouseUp != null)
                            gpt.MouseUp (gpt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grc = (getRectangle)cEleUnderMouse.obj;
                        if (grc.MouseUp != null)
                            grc.MouseUp (grc, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsz = (getSize)cEleUnderMouse.obj;
                        if (gsz.MouseUp != null)
                            gsz.MouseUp (gsz, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grb = (GroupBox)cEleUnderMouse.obj;
                        if (grb.MouseUp != null)
                            grb.MouseUp (grb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)cEleUnderMouse.obj;
                        if (lbl.MouseUp != null)
                            lbl.MouseUp (lbl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lbx = (ListBox)cEleUnderMouse.obj;
                        lbx.lbx_MouseUp (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        if (lbx.MouseUp != null)
                            lbx.MouseUp (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)cEleUnderMouse.obj;
                        if (nud.MouseUp != null)
                            nud.MouseUp (nud, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Panel:
                        Panel pnl = (Panel)cEleUnderMouse.obj;
                        if (pnl.MouseUp != null)
                            pnl.MouseUp (pnl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar prb = (ProgressBar)cEleUnderMouse.obj;
                        if (prb.MouseUp != null)
                            prb.MouseUp (prb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;


                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleUnderMouse.obj;
                        if (txt.MouseUp != null)
                            txt.MouseUp (txt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        break;

                    default:
                        MessageBox.Show ("SPObjects.SPContainer.MouseUp.set() default:  this should not happen");
                        break;
                }
            }
            // Any slider drag ends on release, wherever the cursor is.
            VScrollBar.Grabbed = HScrollBar.Grabbed = false;
        }

        // ===========================================================================:
        private void MouseLeave (object sender, EventArgs e)
        {
            // Leaving the canvas stops edge scrolling and slider drags, and clearing the element
            // under the mouse raises its leave handling.
            tmrScroll.Enabled = VScrollBar.Grabbed = HScrollBar.Grabbed = false;
            cEleUnderMouse = null;
        }


        // ===========================================================================:
        public void MouseWheel (object sender, MouseEventArgs e)
        {
            // Element handlers run first; one of them can set Scrolling_Override to keep the
            // container from scrolling for this event.
            if (cEleUnderMouse != null)
            {
                switch (cEleUnderMouse.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)cEleUnderMouse.obj;
                        if (btn.MouseWheel != null)
                            btn.MouseWheel (btn, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chx = (CheckBox)cEleUnderMouse.obj;
                        if (chx.MouseWheel != null)
                            chx.MouseWheel (chx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpt = (getPoint)cEleUnderMouse.obj;
                        if (gpt.MouseWheel != null)
                            gpt.MouseWheel (gpt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grc = (getRectangle)cEleUnderMouse.obj;
                        if (grc.MouseWheel != null)
                            grc.MouseWheel (grc, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsz = (getSize)cEleUnderMouse.obj;
                        if (gsz.MouseWheel != null)
                            gsz.MouseWheel (gsz, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grb = (GroupBox)cEleUnderMouse.obj;
                        if (grb.MouseWheel != null)
                            grb.MouseWheel (grb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)cEleUnderMouse.obj;
                        if (lbl.MouseWheel != null)
                            lbl.MouseWheel (lbl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lbx = (ListBox)cEleUnderMouse.obj;
                        lbx.lbx_MouseWheel (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        if (lbx.MouseWheel != null)
                            lbx.MouseWheel (lbx, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)cEleUnderMouse.obj;
                        // Negative wheel deltas step the numeric control down and positive ones
                        // up; a zero delta changes nothing.
                        if (e.Delta < 0)
                            nud.Scroll_Down ();
                        else if (e.Delta > 0)
                            nud.Scroll_Up ();
                        if (nud.MouseWheel != null)
                            nud.MouseWheel (nud, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.Panel:
                        Panel pnl = (Panel)cEleUnderMouse.obj;
                        if (pnl.MouseWheel != null)
                            pnl.MouseWheel (pnl, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar prb = (ProgressBar)cEleUnderMouse.obj;
                        if (prb.MouseWheel != null)
                            prb.MouseWheel (prb, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;


                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)cEleUnderMouse.obj;
                        if (txt.MouseWheel != null)
                            txt.MouseWheel (txt, MouseEventArgs_Shift (e, cEleUnderMouse));
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        break;

                    default:
                        MessageBox.Show ("SPObjects.SPContainer.MouseWheel.set() default:  this should not happen");
                        break;
                }
            }

            // The container scrolls only when wheel scrolling is enabled, no handler claimed the
            // event, and the mouse is not over a list box or numeric control, which use the wheel
            // themselves.
            if (Scrolling_Disabled == false && Scrolling_Override == false)
                if ((cEleUnderMouse != null && cEleUnderMouse.eSP_ObjectType != enuSweepPrune_ObjectType.ListBox && cEleUnderMouse.eSP_ObjectType != enuSweepPrune_ObjectType.numericUpDown) || cEleUnderMouse == null)
                {
                    // The vertical bar takes the wheel when shown; only without it does the
                    // horizontal bar scroll. A zero delta counts as scrolling down.
                    if (VScrollBar.Visible == true)
                    {
                        if (e.Delta > 0)
                            VScrollBar.ScrollUp ();
                        else
                            VScrollBar.ScrollDown ();

                    }
                    else if (HScrollBar.Visible == true)
                    {
                        if (e.Delta > 0)
                            HScrollBar.ScrollUp ();
                        else
                            HScrollBar.ScrollDown ();
                    }
                }
            // Clear it, so that only one handler can scroll, but also so that the event can
            //  be re-used in the next iteration.
            Scrolling_Override = false;
        }


        // ===========================================================================:
        public KeyEventHandler KeyDown
        {
            // Container-level key handlers, raised only when no Textbox element has focus.
            get { return (_KeyDown); }
            set { _KeyDown = value; }
        }
        public KeyEventHandler KeyUp
        {
            get { return (_KeyUp); }
            set { _KeyUp = value; }
        }
        public KeyPressEventHandler KeyPress
        {
            get { return (_KeyPress); }
            set { _KeyPress = value; }
        }

        /// <summary>
        /// Raised whenever the redraw flag actually changes, including when a finished Draw clears
        /// it.
        /// </summary>
        public EventHandler event_NeedsToBeRedrawn { get; set; }

        /// <summary>
        /// Disables scrolling with the mousewheel.
        /// </summary>
        public bool Scrolling_Disabled
        {
            get { return bolDisableScrolling; }
            set { bolDisableScrolling = value; }
        }

        /// <summary>
        /// Overrides the scrolling that occurs automatically when an object (such as the
        /// EventHandler for a mousewheel event) does not handle the MouseWheel event.
        /// </summary>
        public bool Scrolling_Override
        {
            get { return bolOverrideScrolling; }
            set { bolOverrideScrolling = value; }
        }      

        /// <summary>
        /// Specifies the method used for scrolling content in the control (such as scroll bars or hot edges)
        /// </summary>
        public enuScrollingStyle ScrollingStyle
        {
            // Changing the style does not update scroll bar visibility by itself; that happens the
            // next time ScrollBars_SetSizes runs.
            get { return eScrollingStyle; }
            set { eScrollingStyle = value; }
        }

        // ===========================================================================:
        public bool NeedsToBeRedrawn
        {
            // Setting true starts a draw at once; setting false is how a finished frame is marked
            // complete.
            get { return (bolNeedsToBeRedrawn); }
            set {
                if (bolNeedsToBeRedrawn != value)
                {
                    // During building, changes are ignored entirely: the flag keeps its old value
                    // and no event is raised.
                    if (bolBuildingcontainer == true)
                        return;
                    bolNeedsToBeRedrawn = value;
                    // Draw ends by assigning Image, which sets this property back to false from
                    // inside this call, so a completed draw leaves the flag false when the event
                    // below fires.
                    if (bolNeedsToBeRedrawn == true)
                        Draw ();
                    // Listeners hear about both requests and completions, since this runs for true
                    // and false alike.
                    if (event_NeedsToBeRedrawn != null)
                        event_NeedsToBeRedrawn (this, new EventArgs ());
                }
            }
        }

        // ===========================================================================:
        private bool bolBuildingcontainer
        {
            // Private switch behind Building_Start, Building_Complete and BuildingInProgress.
            get { return (_bolBuildingcontainer); }
            set {
                if (_bolBuildingcontainer != value)
                {
                    _bolBuildingcontainer = value;
                }
            }
        }

        /// <summary>
        /// Returns true if Building_ was called but not Complete; returns false otherwise.
        /// </summary>
        public bool BuildingInProgress
        {
            get { return bolBuildingcontainer; }
        }


        // ===========================================================================:
        public bool DockFill
        {
            // When on, the recVisible getter limits the view to the smaller of the content and the
            // PictureBox in each dimension.
            get { return (bolDockFill); }
            set {
                if (bolDockFill != value)
                {
                    bolDockFill = value;
                    NeedsToBeRedrawn = true;
                }
            }
        }

        // ===========================================================================:
        public bool lstElements_Removed
        {
            // Set by Sub and cleared by Draw after the full rebuild it forces.
            get { return bolLstElements_Removed; }
            set { bolLstElements_Removed = value; }
        }


        // ===========================================================================:
        public bool RecVisible_Changed
        {
            // Set by the recVisible setter and cleared by Draw; while true, Draw starts from a
            // blank bitmap and repaints every visible element.
            get { return bolRecVisibleChanged; }
            set { bolRecVisibleChanged = value; }
        }

        // ===========================================================================:
        public Rectangle recVisible
        {
            get
            {
                // With DockFill on, the stored position is kept but width and height are capped:
                // content 300 wide in a 500-wide pic gives a view 300 wide.
                if (DockFill == false)
                    return (_recVisible);
                else
                    return (new Rectangle (_recVisible.Left, _recVisible.Top,
                        (recSPArea.Width < pic.Width) ? recSPArea.Width : pic.Width,
                        (recSPArea.Height < pic.Height) ? recSPArea.Height : pic.Height));
            }
            set {
                // Compares against the getter's value, so with DockFill on a change is judged
                // against the capped view.
                if (recVisible.Left != value.Left || recVisible.Top != value.Top || recVisible.Width != value.Width || recVisible.Height != value.Height)
                {
                    // Clamping runs in order: size to the content, position into the content, then
                    // size to the PictureBox; for content (0,0,800,600), pic 400x300 and value
                    // (700,0,400,300) the result is (400,0,400,300).
                    _recVisible = value;
                    // Check bounds
                    if (_recVisible.Width > recSPArea.Width)
                        _recVisible.Width = recSPArea.Width;
                    if (_recVisible.Height > recSPArea.Height)
                        _recVisible.Height = recSPArea.Height;
                    if (_recVisible.Left < recSPArea.Left)
                        _recVisible.X = recSPArea.Left;
                    if (_recVisible.Right > recSPArea.Right)
                        _recVisible.X = recSPArea.Right - _recVisible.Width;
                    if (_recVisible.Top < recSPArea.Top)
                        _recVisible.Y = recSPArea.Top;
                    if (_recVisible.Bottom > recSPArea.Bottom)
                        _recVisible.Y = recSPArea.Bottom - _recVisible.Height;
                    // The final cap keeps the view no larger than the PictureBox, even when the
                    // content is larger.
                    if (_recVisible.Width > pic.Width)
                        _recVisible.Width = pic.Width;
                    if (_recVisible.Height > pic.Height)
                        _recVisible.Height = pic.Height;
                    // Bars are resized first so the redraw paints them in their new position; the
                    // flag makes that redraw rebuild the whole frame.
                    ScrollBars_SetSizes ();
                    bolRecVisibleChanged = true;
                    NeedsToBeRedrawn = true;
                    // A second Draw call after requesting a redraw returns at once when the first
                    // completed, and otherwise retries while the redraw is still pending.
                    Draw ();
                }
            }
        }


        // ===========================================================================:
        private Point MouseLocation
        {
            // Mouse position in content coordinates; setting it also chooses the element under the
            // mouse.
            get { return (_MouseLocation); }
            set {
                // Moves of 2 pixels or less in total (horizontal plus vertical) are ignored: from
                // (10,10), (11,11) totals 2 and is dropped, while (11,12) totals 3 and updates.
                if (Math.Abs (MouseLocation.X - value.X) +
                    Math.Abs (MouseLocation.Y - value.Y) > 2)
                {
                    _MouseLocation = value;
                    // Search takes content coordinates, which is why MouseMove adds the view
                    // offset first.
                    List<classSweepAndPrune_Element> lstUnderMouse = Search (value);
                    if (lstUnderMouse != null && lstUnderMouse.Count > 0)
                    {
                        // Highest Index first, the reverse of drawing order, so the element
                        // painted on top wins.
                        var lstFound = from ele in lstUnderMouse orderby ele.Index descending select ele;
                        lstUnderMouse = lstFound.ToList ();
                        // Invisible elements are skipped, so the mouse reaches the visible element
                        // beneath them; if none remain, nothing is under the mouse.
                        while (lstUnderMouse.Count > 0 && !lstUnderMouse [0].Visible)
                            lstUnderMouse.RemoveAt (0);
                        if (lstUnderMouse.Count > 0)
                            cEleUnderMouse = lstUnderMouse [0];
                        else
                            cEleUnderMouse = null;
                    }
                    else
                        cEleUnderMouse = null;
                }
            }
        }


        // ===========================================================================:
        public classSweepAndPrune_Element cEleUnderMouse
        {
            get { return (_cEleUnderMouse); }
            set {
                // Setting the same element again does nothing; otherwise the old element gets
                // leave handling before the field changes and the new one gets enter handling
                // after.
                if (_cEleUnderMouse != value)
                {
                    // Leave handling drops the highlight on the types that have one and passes a
                    // zeroed MouseEventArgs to MouseLeave.
                    if (cEleUnderMouse != null)
                    {
                        switch (cEleUnderMouse.eSP_ObjectType)
                        {
                            case enuSweepPrune_ObjectType.Button:
                                Button btn1 = (Button)cEleUnderMouse.obj;
                                btn1.Highlight = false;
                                if (btn1.MouseLeave != null)
                                    btn1.MouseLeave (btn1, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.CheckBox:
                                CheckBox chx = (CheckBox)cEleUnderMouse.obj;
                                chx.Highlight = false;
                                if (chx.MouseLeave != null)
                                    chx.MouseLeave (chx, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.getPoint:
                                getPoint gpt = (getPoint)cEleUnderMouse.obj;
                                if (gpt.MouseLeave != null)
                                    gpt.MouseLeave (gpt, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.getRectangle:
                                getRectangle grc = (getRectangle)cEleUnderMouse.obj;
                                if (grc.MouseLeave != null)
                                    grc.MouseLeave (grc, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.getSize:
                                getSize gsz = (getSize)cEleUnderMouse.obj;
                                if (gsz.MouseLeave != null)
                                    gsz.MouseLeave (gsz, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.GroupBox:
                                GroupBox grb = (GroupBox)cEleUnderMouse.obj;
                                grb.Highlight = false;
                                if (grb.MouseLeave != null)
                                    grb.MouseLeave (grb, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.Label:
                                Label lbl = (Label)cEleUnderMouse.obj;
                                if (lbl.MouseLeave != null)
                                    lbl.MouseLeave (lbl, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.ListBox:
                                ListBox lbx = (ListBox)cEleUnderMouse.obj;
                                lbx.lbx_MouseLeave (lbx, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                if (lbx.MouseLeave != null)
                                    lbx.MouseLeave (lbx, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.numericUpDown:
                                numericUpDown nud = (numericUpDown)cEleUnderMouse.obj;
                                // A point outside the control removes any partial highlight from
                                // the numeric control.
                                nud.Highlight (new Point (-10, -10));
                                if (nud.MouseLeave != null)
                                    nud.MouseLeave (nud, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.Panel:
                                Panel pnl = (Panel)cEleUnderMouse.obj;
                                pnl.Highlight = false;
                                if (pnl.MouseLeave != null)
                                    pnl.MouseLeave (pnl, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.ProgressBar:
                                ProgressBar prb = (ProgressBar)cEleUnderMouse.obj;
                                prb.Highlight = false;
                                if (prb.MouseLeave != null)
                                    prb.MouseLeave (prb, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;


                            case enuSweepPrune_ObjectType.TextBox:
                                Textbox txt = (Textbox)cEleUnderMouse.obj;
                                txt.Highlight = false;
                                if (txt.MouseLeave != null)
                                    txt.MouseLeave (txt, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.UserDefined:
                                break;

                            default:
                                MessageBox.Show ("SPObjects.SPContainer.MouseLocation.set() case default : this should not happen");
                                break;
                        }
                    }
                    // The field must change between the two switches so each one acts on the right
                    // element.
                    _cEleUnderMouse = value;
                    if (cEleUnderMouse != null)
                    {
                        switch (cEleUnderMouse.eSP_ObjectType)
                        {
                            case enuSweepPrune_ObjectType.Button:
                                Button btn2 = (Button)cEleUnderMouse.obj;
                                btn2.Highlight = true;
                                // Enter events carry the mouse position relative to the element's
                                // rec.
                                if (btn2.MouseEnter != null)
                                    btn2.MouseEnter (btn2,
                                        new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - btn2.cEle.rec.Left,
                                        MouseLocation.Y - btn2.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.CheckBox:
                                CheckBox chx = (CheckBox)cEleUnderMouse.obj;
                                chx.Highlight = true;
                                if (chx.MouseEnter != null)
                                    chx.MouseEnter (chx, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - chx.cEle.rec.Left, MouseLocation.Y - chx.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.getPoint:
                                getPoint gpt = (getPoint)cEleUnderMouse.obj;
                                if (gpt.MouseEnter != null)
                                    gpt.MouseEnter (gpt, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - gpt.cEle.rec.Left, MouseLocation.Y - gpt.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.getRectangle:
                                getRectangle grc = (getRectangle)cEleUnderMouse.obj;
                                if (grc.MouseEnter != null)
                                    grc.MouseEnter (grc, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - grc.cEle.rec.Left, MouseLocation.Y - grc.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.getSize:
                                getSize gsz = (getSize)cEleUnderMouse.obj;
                                if (gsz.MouseEnter != null)
                                    gsz.MouseEnter (gsz, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - gsz.cEle.rec.Left, MouseLocation.Y - gsz.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.GroupBox:
                                GroupBox grb = (GroupBox)cEleUnderMouse.obj;
                                grb.Highlight = true;
                                if (grb.MouseEnter != null)
                                    grb.MouseEnter (grb, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - grb.cEle.rec.Left, MouseLocation.Y - grb.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.Label:
                                Label lbl = (Label)cEleUnderMouse.obj;
                                if (lbl.MouseEnter != null)
                                    lbl.MouseEnter (lbl, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - lbl.cEle.rec.Left, MouseLocation.Y - lbl.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.ListBox:
                                ListBox lbx = (ListBox)cEleUnderMouse.obj;
                                // The list box's built-in enter handling gets zeroed coordinates
                                // and runs before the user handler.
                                lbx.lbx_MouseEnter (lbx, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                if (lbx.MouseEnter != null)
                                    lbx.MouseEnter (lbx, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - lbx.cEle.rec.Left, MouseLocation.Y - lbx.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.numericUpDown:
                                numericUpDown nud = (numericUpDown)cEleUnderMouse.obj;
                                if (nud.MouseEnter != null)
                                    nud.MouseEnter (nud, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - nud.cEle.rec.Left, MouseLocation.Y - nud.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.Panel:
                                Panel pnl = (Panel)cEleUnderMouse.obj;
                                pnl.Highlight = true;
                                if (pnl.MouseEnter != null)
                                    pnl.MouseEnter (pnl, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - pnl.cEle.rec.Left, MouseLocation.Y - pnl.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.ProgressBar:
                                ProgressBar prb = (ProgressBar)cEleUnderMouse.obj;
                                prb.Highlight = true;
                                if (prb.MouseEnter != null)
                                    prb.MouseEnter (prb, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - prb.cEle.rec.Left, MouseLocation.Y - prb.cEle.rec.Top, 0));
                                break;


                            case enuSweepPrune_ObjectType.TextBox:
                                Textbox txt = (Textbox)cEleUnderMouse.obj;
                                txt.Highlight = true;
                                if (txt.MouseEnter != null)
                                    txt.MouseEnter (txt, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - txt.cEle.rec.Left, MouseLocation.Y - txt.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.UserDefined:
                                break;

                            default:
                                MessageBox.Show ("SPObjects.SPContainer.MouseLocation.set() case default : this should not happen");
                                break;
                        }
                    }
                }
            }
        }

        // ===========================================================================:
        public classSweepAndPrune_Element cEleFocused
        {
            get { return (_cEleFocused); }
            set {
                // Used by callers that set focus directly; MouseDown bypasses it and raises the
                // focus events itself, so a change here raises LostFocus on the old element and
                // GotFocus on the new one exactly once.
                if (_cEleFocused != value)
                {
                    if (cEleFocused != null)
                    {
                        switch (cEleFocused.eSP_ObjectType)
                        {
                            case enuSweepPrune_ObjectType.Button:
                                Button btn1 = (Button)cEleFocused.obj;
                                btn1.Highlight = false;
                                // A Button also loses its highlight when it loses focus; apart
                                // from this case the LostFocus branches only call the handler.
                                if (btn1.LostFocus != null)
                                    btn1.LostFocus (btn1, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.CheckBox:
                                CheckBox chx = (CheckBox)cEleFocused.obj;
                                if (chx.LostFocus != null)
                                    chx.LostFocus (chx, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - chx.cEle.rec.Left, MouseLocation.Y - chx.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.getPoint:
                                getPoint gpt = (getPoint)cEleFocused.obj;
                                if (gpt.LostFocus != null)
                                    gpt.LostFocus (gpt, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.getRectangle:
                                getRectangle grc = (getRectangle)cEleFocused.obj;
                                if (grc.LostFocus != null)
                                    grc.LostFocus (grc, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.getSize:
                                getSize gsz = (getSize)cEleFocused.obj;
                                if (gsz.LostFocus != null)
                                    gsz.LostFocus (gsz, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.GroupBox:
                                GroupBox grb = (GroupBox)cEleFocused.obj;
                                if (grb.LostFocus != null)
                                    grb.LostFocus (grb, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - grb.cEle.rec.Left, MouseLocation.Y - grb.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.Label:
                                Label lbl = (Label)cEleFocused.obj;
                                if (lbl.LostFocus != null)
                                    lbl.LostFocus (lbl, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - lbl.cEle.rec.Left, MouseLocation.Y - lbl.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.ListBox:
                                ListBox lbx = (ListBox)cEleFocused.obj;
                                if (lbx.LostFocus != null)
                                    lbx.LostFocus (lbx, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - lbx.cEle.rec.Left, MouseLocation.Y - lbx.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.numericUpDown:
                                numericUpDown nud = (numericUpDown)cEleFocused.obj;
                                if (nud.LostFocus != null)
                                    nud.LostFocus (nud, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.Panel:
                                Panel pnl = (Panel)cEleFocused.obj;
                                if (pnl.LostFocus != null)
                                    pnl.LostFocus (pnl, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - pnl.cEle.rec.Left, MouseLocation.Y - pnl.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.ProgressBar:
                                ProgressBar prb = (ProgressBar)cEleFocused.obj;
                                if (prb.LostFocus != null)
                                    prb.LostFocus (prb, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - prb.cEle.rec.Left, MouseLocation.Y - prb.cEle.rec.Top, 0));
                                break;


                            case enuSweepPrune_ObjectType.TextBox:
                                Textbox txt = (Textbox)cEleFocused.obj;
                                if (txt.LostFocus != null)
                                    txt.LostFocus (txt, new MouseEventArgs (MouseButtons.None, 0, 0, 0, 0));
                                break;

                            case enuSweepPrune_ObjectType.UserDefined:
                                break;

                            default:
                                MessageBox.Show ("SPObjects.SPContainer.MouseLocation.set() case default : this should not happen");
                                break;
                        }
                    }
                    // Assigned between the two switches so LostFocus goes to the old element and
                    // GotFocus to the new one.
                    _cEleFocused = value;
                    if (cEleFocused != null)
                    {
                        switch (cEleFocused.eSP_ObjectType)
                        {
                            case enuSweepPrune_ObjectType.Button:
                                Button btn2 = (Button)cEleFocused.obj;
                                btn2.Highlight = true;
                                if (btn2.GotFocus != null)
                                    btn2.GotFocus (btn2, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - btn2.cEle.rec.Left,
                                        MouseLocation.Y - btn2.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.CheckBox:
                                CheckBox chx = (CheckBox)cEleFocused.obj;
                                chx.Highlight = true;
                                if (chx.GotFocus != null)
                                    chx.GotFocus (chx, new MouseEventArgs (MouseButtons.None, 0,
                                        MouseLocation.X - chx.cEle.rec.Left, MouseLocation.Y - chx.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.getPoint:
                                getPoint gpt = (getPoint)cEleFocused.obj;
                                if (gpt.GotFocus != null)
                                    gpt.GotFocus (gpt, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - gpt.cEle.rec.Left,
                                        MouseLocation.Y - gpt.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.getRectangle:
                                getRectangle grc = (getRectangle)cEleFocused.obj;
                                if (grc.GotFocus != null)
                                    grc.GotFocus (grc, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - grc.cEle.rec.Left,
                                        MouseLocation.Y - grc.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.getSize:
                                getSize gsz = (getSize)cEleFocused.obj;
                                if (gsz.GotFocus != null)
                                    gsz.GotFocus (gsz, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - gsz.cEle.rec.Left,
                                        MouseLocation.Y - gsz.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.GroupBox:
                                GroupBox grb = (GroupBox)cEleFocused.obj;
                                if (grb.GotFocus != null)
                                    grb.GotFocus (grb, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - grb.cEle.rec.Left,
                                        MouseLocation.Y - grb.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.Label:
                                Label lbl = (Label)cEleFocused.obj;
                                if (lbl.GotFocus != null)
                                    lbl.GotFocus (lbl, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - lbl.cEle.rec.Left,
                                        MouseLocation.Y - lbl.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.ListBox:
                                ListBox lbx = (ListBox)cEleFocused.obj;
                                if (lbx.GotFocus != null)
                                    lbx.GotFocus (lbx, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - lbx.cEle.rec.Left,
                                        MouseLocation.Y - lbx.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.numericUpDown:
                                numericUpDown nud = (numericUpDown)cEleFocused.obj;
                                if (nud.GotFocus != null)
                                    nud.GotFocus (nud, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - nud.cEle.rec.Left,
                                        MouseLocation.Y - nud.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.Panel:
                                Panel pnl = (Panel)cEleFocused.obj;
                                if (pnl.GotFocus != null)
                                    pnl.GotFocus (pnl, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - pnl.cEle.rec.Left,
                                        MouseLocation.Y - pnl.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.ProgressBar:
                                ProgressBar prb = (ProgressBar)cEleFocused.obj;
                                prb.Highlight = true;
                                if (prb.GotFocus != null)
                                    prb.GotFocus (prb, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - prb.cEle.rec.Left,
                                        MouseLocation.Y - prb.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.TextBox:
                                Textbox txt = (Textbox)cEleFocused.obj;
                                txt.Highlight = true;
                                if (txt.GotFocus != null)
                                    txt.GotFocus (txt, new MouseEventArgs (MouseButtons.None, 0, MouseLocation.X - txt.cEle.rec.Left,
                                        MouseLocation.Y - txt.cEle.rec.Top, 0));
                                break;

                            case enuSweepPrune_ObjectType.UserDefined:
                                break;

                            default:
                                MessageBox.Show ("SPObjects.SPContainer.MouseLocation.set() case default : this should not happen");
                                break;
                        }
                    }
                }
            }
        }
    }
}
