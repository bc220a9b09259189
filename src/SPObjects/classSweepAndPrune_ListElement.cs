/*
 * Keeps a tree of drawable elements whose draw order is their position in the container's flat
 * list `SPContainer.lstElements`; elements earlier in the list are drawn first. Each element holds
 * its children in an `SP_ListElement`, which sets or clears each child's `Parent` backpointer as
 * the child joins or leaves. Position and size are stored relative to the parent and resolved to
 * container and visible-area coordinates by walking up the `Parent` chain. Setting the redraw flag
 * climbs to the ancestors and the container, and clearing it descends to the children. Visibility
 * and colours are also pushed down to the children. Fore colour and image come from a wrapped
 * object, picked by the element's type enum, and a small find-result class carries a start/end
 * pair with a list of elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SPObjects
{
    /// <summary>
    /// Child list of one owning element; the owner is stored as `Parent` and written into every
    /// child that is added or inserted, so a child's `Parent` names the element whose list holds
    /// it.
    /// </summary>
    public class SP_ListElement
    {
        private classSweepAndPrune_Element Parent = null;
        public List<classSweepAndPrune_Element> lst = new List<classSweepAndPrune_Element>();
        /// <summary>
        /// Takes the owner by `ref` because `classSweepAndPrune_Element` passes its `cMyRef` field
        /// here; only the reference is stored.
        /// </summary>
        public SP_ListElement(ref classSweepAndPrune_Element Parent) {
            this.Parent = Parent;
        }
        #region methods
        /// <summary>
        /// No duplicate check is made: adding the same element twice lists it twice, and a later
        /// `Remove` drops only the first occurrence while still clearing `Parent`.
        /// </summary>
        public void Add(ref classSweepAndPrune_Element cEle) {
            lst.Add(cEle);
            // set the backpointer
            cEle.Parent = Parent;
        }
        /// <summary>
        /// `Parent` is cleared even when the element was not in this list, because `List.Remove`
        /// just returns false in that case.
        /// </summary>
        public void Remove (ref classSweepAndPrune_Element cEle) {
            lst.Remove(cEle);
            // reset the backpointer
            cEle.Parent = null;
        }
        /// <summary>
        /// Out-of-range indices, including negative ones, are ignored without error; the
        /// backpointer is cleared first, while the element can still be reached by index.
        /// </summary>
        public void RemoveAt (int index) {
            if (index >= 0 && index < lst.Count) {
                lst [index].Parent = null;
                lst.RemoveAt(index); 
            }
        }
        /// <summary>
        /// An index equal to `Count` appends; any index outside 0..`Count` is ignored and the
        /// element's `Parent` stays as it was.
        /// </summary>
        public void Insert (int index, ref classSweepAndPrune_Element cEle) {
            if (index >= 0 && index <= lst.Count) {
                lst.Insert(index, cEle);
                // set the backpointer
                cEle.Parent = Parent;
            }
        }
        public bool Contains(ref classSweepAndPrune_Element cEle)
        {
            return lst.Contains(cEle);
        }
        public int Count
        {
            get
            {
                return lst.Count;
            }
        }
        #endregion
    }

    /// <summary>
    /// One node of the element tree, tied to one container; its children are in `lstEle` and its
    /// place in drawing is its position in `SPContainer.lstElements`.
    /// </summary>
    public class classSweepAndPrune_Element
    {
        #region variables
        #region tag
        public object tag = null;
        #endregion
        #region ID
        private static int intIDCounter = 0;
        /// <summary>
        /// The static counter hands out IDs 0, 1, 2… in construction order; the field initializer
        /// runs before the constructor body.
        /// </summary>
        private int intID = intIDCounter++;
        public int ID
        {
            get
            {
                return intID;
            }
        }
        #endregion
        #region Parent
        /// <summary>
        /// Written by the parent's `SP_ListElement` on add or insert; null marks a top-level
        /// element whose `rec` is already in container coordinates.
        /// </summary>
        public classSweepAndPrune_Element Parent = null;
        #endregion
        #region SPContainer
        public SPContainer SPContainer = null;
        #endregion
        /// <summary>
        /// C# does not allow `this` to be passed by `ref` inside a class, so a field holding the
        /// element itself is used for the `ref` call and for the `Index` lookup.
        /// </summary>
        private classSweepAndPrune_Element cMyRef = null;
        public SP_ListElement lstEle = null;
        #region constructor
        /// <summary>
        /// The constructor does not put the element into `SPContainer.lstElements`, so `Index` is
        /// -1 until some other code adds it there.
        /// </summary>
        public classSweepAndPrune_Element(ref SPContainer SPContainer)
        {
            this.SPContainer = SPContainer;
            cMyRef = this;
            lstEle = new SP_ListElement(ref cMyRef);
        }
        #endregion
        #region NeedsToBeRedrawn
        private bool bolNeedsToBeRedrawn = true;
        /// <summary>
        /// Setting true marks this element, every ancestor and the container for redrawing; setting
        /// false clears this element and its descendants.
        /// </summary>
        public bool NeedsToBeRedrawn
        {
            get
            {
                return bolNeedsToBeRedrawn;
            }
            set
            {
                bolNeedsToBeRedrawn = value;
                if (bolNeedsToBeRedrawn)
                {
                    // `Parent` sets its own parent in turn, so the flag climbs to the root, and
                    // the container flag is set again at each level.
                    if (Parent != null) Parent.NeedsToBeRedrawn = true;
                    this.SPContainer.NeedsToBeRedrawn = true;
                }
                else
                {
                    // if set to false, make sure all implicitly children are also set to false
                    for (int i = 0; i < lstEle.lst.Count; i++)
                    {
                        // Only children still true are visited, so a child that is already false
                        // ends the descent on that branch even if its own children are true.
                        if (lstEle.lst[i].NeedsToBeRedrawn) lstEle.lst[i].NeedsToBeRedrawn = false;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Moves the element as early as allowed: right after its parent for a child, so it draws
        /// before its siblings, or to position 0 for a top-level element.
        /// </summary>
        public void SendToBack() {
            SPContainer.lstElements.Remove(this);
            if (Parent != null) {
                // `Parent.Index` is read after the removal, so it is already the parent's shifted
                // position when the element stood before it.
                SPContainer.lstElements.Insert (Parent.Index + 1, this);
            }
            else SPContainer.lstElements.Insert(0, this);
        }
        /// <summary>
        /// Moves the element after the sibling that currently sits latest in the container list, or
        /// to the very end for a top-level element, so that it is drawn over those elements.
        /// </summary>
        public void BringToFront() {
            if (Parent != null)
            {
                List<classSweepAndPrune_Element> lst = new List<classSweepAndPrune_Element>();
                lst.AddRange (Parent.lstEle.lst);
                // This sorts a copy by container position, latest first; it expects the element to
                // be in its parent's child list, which keeps `lst` non-empty.
                lst = lst.OrderByDescending(child => child.Index).ToList();
                if (this !=lst[0]) {
                    // `Index` is -1 for a sibling not in the container list, and in that case this
                    // test still passes.
                    if (SPContainer.lstElements.Count > lst[0].Index) {
                        SPContainer.lstElements.Remove(this);
                        // Example: siblings at 3, 5 and 8 with this element at 5; after the
                        // removal the last sibling moves to 7, and inserting at 7 + 1 = 8 puts
                        // this element right after it.
                        SPContainer.lstElements.Insert(lst[0].Index + 1, this);}
                }
            }
            else
            {
                SPContainer.lstElements.Remove(this);
                // `List.Remove` followed by `Add` places a top-level element last, after every
                // other element.
                SPContainer.lstElements.Add(this);
            }
        }
        #region Visible
        private bool bolVisible = true;
        public bool Visible
        {
            get
            {
                return bolVisible;
            }
            set
            {
                // Nothing happens if the value is unchanged, so repeated assignments cause no
                // recursion or redraw.
                if (bolVisible != value)
                {
                    bolVisible = value;
                    for (int i = 0; i < lstEle.Count; i++)
                    {
                        // Each child gets the same value and recurses into its own children, so a
                        // whole subtree is shown or hidden.
                        lstEle.lst[i].Visible = value;
                    }
                    if (Parent != null)
                    {
                        Parent.NeedsToBeRedrawn = true;
                    }
                    // a hidden element is painted over with the background, as a removed one is
                    if (!bolVisible) SPContainer.lstElements_Removed = true;
                    // Raised after the container flag so that this element, its ancestors and the
                    // container all end up marked.
                    NeedsToBeRedrawn = true;
                }
            }
        }
        #endregion
        #region Index
        /// <summary>
        /// This is a linear search of the container list and returns -1 when the element is not
        /// there.
        /// </summary>
        public int Index
        {
            get
            {
                return this.SPContainer.lstElements.IndexOf (cMyRef);
            }
        }
        #endregion
        #region ContextMenue
        public ContextMenu ContextMenu = null;
        #endregion
        #region Name
        public string Name = "MyName";
        #endregion
        #region obj
        public object obj = null;
        #endregion
        #region eSP_ObjectType
        public enuSweepPrune_ObjectType eSP_ObjectType = enuSweepPrune_ObjectType._num;
        #endregion
        #region _rec
        /// <summary>
        /// Starts at the origin with the shared default size from `SweepPrune_Object.szDefault`, in
        /// coordinates relative to the parent.
        /// </summary>
        private System.Drawing.Rectangle _rec = new System.Drawing.Rectangle(new System.Drawing.Point(), SweepPrune_Object.szDefault);
        public System.Drawing.Rectangle rec
        {
            get
            {
                return _rec;
            }
            set
            {
                // The new rectangle is stored and redraws are triggered only if one of its four
                // fields differs.
                if (rec.Left != value.Left || rec.Top != value.Top || rec.Width != value.Width || rec.Height != value.Height)
                {
                    _rec = value;
                    NeedsToBeRedrawn = true;
                    if (Parent != null) Parent.NeedsToBeRedrawn = true;
                    // Runs after the flags are set, on every real change of position or size.
                    SPContainer.Reset();
                }
            }
        }
        #endregion
        #region recSP
        public System.Drawing.Rectangle recSP
        {
            get
            { 
                // Adds every ancestor's offset recursively; for example a parent at (10, 20) and a
                // child `rec` of (5, 5, 30, 10) give (15, 25, 30, 10).
                if (Parent != null) return new System.Drawing.Rectangle(Parent.recSP.Left + rec.Left, Parent.recSP.Top + rec.Top, rec.Width, rec.Height);
                else return _rec;
            }
        }
        #endregion
        #region recDraw
        public System.Drawing.Rectangle recDraw
        {
            get
            {
                if (SPContainer!=null)
                {
                    // This shifts by the visible area's top-left; for example `recSP` at (15, 25)
                    // with `recVisible` at (10, 0) gives (5, 25) with the same size.
                    return new System.Drawing.Rectangle(recSP.Left - SPContainer.recVisible.Left, recSP.Top - SPContainer.recVisible.Top, recSP.Width, recSP.Height);
                }else return rec;
            }
        }
        #endregion
        #region DrawSequence_Set
        // moves / copies all undlerlying objects ( the children ) imediately behind the parent in the
        // SPContainer.lstElements list
        // this is needed to ensure that all children are always drawn after the parent 
        // so that they overlap properly 
        public void DrawSequence_Set()
        {
            // Read only after the children are removed, because removing children that stood
            // before the parent shifts the parent's position.
            int intIndex;
            // first remove all children from the lst
            for (int i = 0; i < lstEle.Count; i++)
                SPContainer.lstElements.Remove(lstEle.lst[i]);
            // then insert them behind the parent (at Index)
            intIndex = SPContainer.lstElements.IndexOf(this);
            // Example: parent at 2 with children A and B gives A at 3 and B at 4; A's recursive
            // call then inserts A's children at 4 and 5, pushing B to 6, so each subtree stays in
            // one run after its own parent.
            for (int i = 0; i < lstEle.Count; i++)
                SPContainer.lstElements.Insert(intIndex + 1 + i, lstEle.lst[i]);
            // then call DrawSequence_Set in all the children also
            for (int i = 0; i < lstEle.Count; i++)
                lstEle.lst[i].DrawSequence_Set();
        }
        #endregion
        #region Image
        /// <summary>
        /// The image is read from the wrapped `obj` according to `eSP_ObjectType`; this element
        /// stores no image of its own.
        /// </summary>
        public System.Drawing.Bitmap Image
        {
            get
            {
                switch (eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Label:
                        // The explicit cast throws if `obj` is some other type, while a null `obj`
                        // casts to null and falls through to return null; the same holds in every
                        // case below.
                        Label lbl = (Label)obj;
                        if (lbl != null)
                        {
                            return lbl.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chk = (CheckBox)obj;
                        if (chk != null)
                        {
                            return chk.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar pbr = (ProgressBar)obj;
                        if (pbr != null)
                        {
                            return pbr.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lst = (ListBox)obj;
                        if (lst != null)
                        {
                            return lst.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)obj;
                        if (btn != null)
                        {
                            return btn.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)obj;
                        if (txt != null)
                        {
                            return txt.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)obj;
                        if (nud != null)
                        {
                            return nud.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grp = (GroupBox)obj;
                        if (grp != null)
                        {
                            return grp.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpnt = (getPoint)obj;
                        if (gpnt != null)
                        {
                            return gpnt.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsiz = (getSize)obj;
                        if (gsiz != null)
                        {
                            return gsiz.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grec = (getRectangle)obj;
                        if (grec != null)
                        {
                            return grec.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.UserDefined:
                        return null;
                    // This covers `_num`, the initial value of `eSP_ObjectType`, so reading
                    // `Image` before the type is set shows this message and returns null.
                    default:
                        MessageBox.Show("SPObjects.classSweepAndPrune.Image property) : this should not happen");
                        break;
                }
                return null;
            }
        }
        #endregion
        #region ForeColor
        private System.Drawing.Color _forecolor = System.Drawing.Color.Black;
        /// <summary>
        /// For wrapped types the colour lives on `obj`, and only `UserDefined` uses the local
        /// `_forecolor`.
        /// </summary>
        public System.Drawing.Color ForeColor
        {
            get
            {
                switch (eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)obj;
                        if (lbl != null)
                        {
                            return lbl.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar pbr = (ProgressBar)obj;
                        if (pbr != null)
                        {
                            return pbr.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chk = (CheckBox)obj;
                        if (chk != null)
                        {
                            return chk.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lst = (ListBox)obj;
                        if (lst != null)
                        {
                            return lst.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)obj;
                        if (btn != null)
                        {
                            return btn.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)obj;
                        if (txt != null)
                        {
                            return txt.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)obj;
                        if (nud != null)
                        {
                            return nud.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grp = (GroupBox)obj;
                        if (grp != null)
                        {
                            return grp.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpnt = (getPoint)obj;
                        if (gpnt != null)
                        {
                            return gpnt.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsiz = (getSize)obj;
                        if (gsiz != null)
                        {
                            return gsiz.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grec = (getRectangle)obj;
                        if (grec != null)
                        {
                            return grec.ForeColor;
                        }
                        break;
                    case enuSweepPrune_ObjectType.UserDefined:
                        return _forecolor;
                    default:
                        MessageBox.Show("SPObjects.classSweepAndPrune.ForeColor property) : this should not happen");
                        break;
                }
                // Reached when `obj` is null or the type is unknown, so such elements report
                // black.
                return System.Drawing.Color.Black;
            }
            // The value is written to the wrapped object, or to `_forecolor` for `UserDefined`;
            // with a null `obj` nothing is stored.
            set
            {
                switch (eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Label:
                        Label lbl = (Label)obj;
                        if (lbl != null)
                        {
                            lbl.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox chk = (CheckBox)obj;
                        if (chk != null)
                        {
                            chk.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar pbr = (ProgressBar)obj;
                        if (pbr != null)
                        {
                            pbr.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lst = (ListBox)obj;
                        if (lst != null)
                        {
                            lst.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.Button:
                        Button btn = (Button)obj;
                        if (btn != null)
                        {
                            btn.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox txt = (Textbox)obj;
                        if (txt != null)
                        {
                            txt.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)obj;
                        if (nud != null)
                        {
                            nud.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox grp = (GroupBox)obj;
                        if (grp != null)
                        {
                            grp.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gpnt = (getPoint)obj;
                        if (gpnt != null)
                        {
                            gpnt.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getSize:
                        getSize gsiz = (getSize)obj;
                        if (gsiz != null)
                        {
                            gsiz.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle grec = (getRectangle)obj;
                        if (grec != null)
                        {
                            grec.ForeColor = value;
                        }
                        break;
                    case enuSweepPrune_ObjectType.UserDefined: 
                        _forecolor = value; 
                        break;
                    default:
                        MessageBox.Show("SPObjects.classSweepAndPrune.ForeColor property) : this should not happen");
                        break;
                }
                // continue recursively with all the children
                for (int i = 0; i < lstEle.Count; i++) lstEle.lst[i].ForeColor = ForeColor;
            }
        }
        #endregion
        #region _backColor
        private System.Drawing.Color _backColor = System.Drawing.Color.Gray;
        #endregion
        #region sbrBackColor_Dull
        /// <summary>
        /// Replaced by `BackColor` whenever that changes; callers should fetch it again after a
        /// change rather than keep an old instance.
        /// </summary>
        private System.Drawing.SolidBrush _sbrBackColor_Dull = new System.Drawing.SolidBrush(System.Drawing.Color.White);
        public System.Drawing.SolidBrush sbrBackColor_Dull
        {
            get
            {
                return _sbrBackColor_Dull;
            }
        }
        #endregion
        #region backColor_Highlight
        private System.Drawing.Color _clrBackColor_Highlight = System.Drawing.Color.Black;
        /// <summary>
        /// On a change the old highlight brush is disposed and a new one is built, so any reference
        /// taken from `sbrBackColor_Highlight` before then must not be used again.
        /// </summary>
        public System.Drawing.Color BackColor_Highlight
        {
            get
            {
                return _clrBackColor_Highlight;
            }
            set
            {
                if (_clrBackColor_Highlight != value)
                {
                    _clrBackColor_Highlight = value;
                    _sbrBackColor_Highlight.Dispose();
                    _sbrBackColor_Highlight = new System.Drawing.SolidBrush(_clrBackColor_Highlight);
                    NeedsToBeRedrawn = true;
                }
            }
        }
        #endregion
        #region sbrBackColor_Highlight
        private System.Drawing.SolidBrush _sbrBackColor_Highlight = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
        public System.Drawing.SolidBrush sbrBackColor_Highlight
        {
            get
            {
                return _sbrBackColor_Highlight;
            }
        }
        #endregion
        #region BackColor
        /// <summary>
        /// Unlike `ForeColor`, the back colour is kept in this element whatever the wrapped type,
        /// together with the matching dull brush.
        /// </summary>
        public System.Drawing.Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    _sbrBackColor_Dull.Dispose();
                    _sbrBackColor_Dull = new System.Drawing.SolidBrush(_backColor);
                    NeedsToBeRedrawn = true;
                    // continue recursively with all the children
                    for (int i = 0; i < lstEle.Count; i++)
                        lstEle.lst[i].BackColor = BackColor;
                }
            }
        }
        #endregion
        #region eventDraw
        private EventHandler _eventDraw = null;
        /// <summary>
        /// The handler is only stored here; nothing in this class raises it.
        /// </summary>
        public EventHandler eventDraw {
            get
            {
                return _eventDraw;
            }
            set
            {
                _eventDraw = value;
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Holds a start value, an end value and a list of elements; the setters just store the new
    /// value.
    /// </summary>
    public class classSweepAndPrune_ElementFind {
        #region intStart
        private int _intStart = 0;
        public int intStart
        {
            get
            {
                return _intStart;
            }
            set
            {
                if (intStart != value)
                {
                    _intStart = value;
                }
            }
        }
        #endregion
        #region intEnd
        private int _intEnd = 0;
        public int intEnd
        {
            get
            {
                return _intEnd;
            }
            set
            {
                if (intEnd != value)
                {
                    _intEnd = value;
                }
            }
        }
        #endregion
        #region lstElements
        public System.Collections.Generic.List<classSweepAndPrune_Element> lstElements = new System.Collections.Generic.List<classSweepAndPrune_Element>();
        #endregion
        #region Copy
        /// <summary>
        /// The copy has its own list, but that list refers to the same element objects, so changing
        /// an element through either one is seen by both.
        /// </summary>
        public classSweepAndPrune_ElementFind Copy()
        {
            classSweepAndPrune_ElementFind my = new classSweepAndPrune_ElementFind();
            my.intStart = intStart;
            my.intEnd = intEnd;
            my.lstElements.AddRange(lstElements);
            return my;
        }
        #endregion
    }
}
