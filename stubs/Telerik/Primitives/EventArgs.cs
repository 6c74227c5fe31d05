// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): event argument and small enum types its callers use.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue) { this.OldValue = oldValue; this.NewValue = newValue; }
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public class ValueChangingEventArgs<T> : CancelEventArgs
    {
        public ValueChangingEventArgs(T oldValue, T newValue) { this.OldValue = oldValue; this.NewValue = newValue; }
        public T OldValue { get; private set; }
        public T NewValue { get; set; }
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool newState) { this.NewState = newState; }
        public bool NewState { get; private set; }
    }

    public class IsCheckModeActiveChangedEventArgs : EventArgs
    {
        public IsCheckModeActiveChangedEventArgs(bool visible) { this.CheckBoxesVisible = visible; }
        public bool CheckBoxesVisible { get; private set; }
    }

    public class WindowClosedEventArgs : EventArgs
    {
    }

    public class GroupHeaderItemTapEventArgs : EventArgs
    {
        public GroupHeaderItemTapEventArgs(RadDataBoundListBoxItem item, object originalSource, UIElement container)
        {
            this.Item = item;
            this.OriginalSource = originalSource;
            this.ManipulationContainer = container;
            this.ShowGroupPicker = true;
        }
        public RadDataBoundListBoxItem Item { get; private set; }
        public object OriginalSource { get; private set; }
        public UIElement ManipulationContainer { get; private set; }
        public bool ShowGroupPicker { get; set; }
    }

    public class GroupPickerItemTapEventArgs : EventArgs
    {
        public GroupPickerItemTapEventArgs(object dataItem) { this.DataItem = dataItem; }
        public object DataItem { get; private set; }
        public object DataItemToNavigate { get; set; }
    }

    public class ApplicationBarButtonClickEventArgs : EventArgs
    {
        public ApplicationBarButtonClickEventArgs(ApplicationBarButton button) { this.Button = button; }
        public ApplicationBarButton Button { get; private set; }
    }

    public class MessageBoxClosedEventArgs : EventArgs
    {
        public MessageBoxClosedEventArgs(ButtonBase clickedButton, MessageBoxResult result, bool isCheckBoxChecked)
        {
            this.ClickedButton = clickedButton;
            this.Result = result;
            this.IsCheckBoxChecked = isCheckBoxChecked;
        }
        public ButtonBase ClickedButton { get; private set; }
        public MessageBoxResult Result { get; private set; }
        public bool IsCheckBoxChecked { get; private set; }
    }

    public class LoopingListDataItemEventArgs : EventArgs
    {
        public LoopingListDataItemEventArgs(LoopingListDataItem item, int index) { this.Item = item; this.Index = index; }
        public LoopingListDataItem Item { get; private set; }
        public int Index { get; private set; }
    }

    public enum MessageBoxButtons { OK, OKCancel, YesNo }
    public enum DataVirtualizationMode { None, Automatic, OnDemandAutomatic, OnDemandManual }
    public enum GroupCheckMode { None, Standard, AutoCheck }
    public enum AnimationFillBehavior { HoldEnd, Stop }
    public enum MoveDirection { LeftIn, RightIn, TopIn, BottomIn, Left, Right, Top, Bottom }
    public enum PerspectiveAnimationAxis { X, Y, Z, All }
    public enum TransitionPlayMode { Consecutive, Simultaneous }
    public enum SlideViewTransitionMode { Slide, Flip }
    public enum AnimationStyle { AnimationStyle1, AnimationStyle2, AnimationStyle3, AnimationStyle4, AnimationStyle5, AnimationStyle6, AnimationStyle7, AnimationStyle8, AnimationStyle9 }
    public enum PlacementMode { TopLeft, TopCenter, TopRight, CenterLeft, CenterCenter, CenterRight, BottomLeft, BottomCenter, BottomRight }
}
