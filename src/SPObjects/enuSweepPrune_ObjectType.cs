/*
 * Names the element kinds. The last member, _num, equals their count, 13.
 */
namespace SPObjects
{
    public enum enuSweepPrune_ObjectType
    {
        Button, CheckBox, Label, Panel, ProgressBar, numericUpDown, GroupBox,
        getPoint, getSize, getRectangle, ListBox, TextBox, UserDefined, _num
    }
}
