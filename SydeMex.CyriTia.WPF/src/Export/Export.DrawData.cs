/*
 * Wraps an ISettings object in draw data that owns a changeable part, and forwards setting-change
 * events to that part. The cell and advanced variants differ mainly in which changeable part their
 * constructors create, and the advanced one also reacts to text changes. TDrawDataRefreshable
 * builds an advanced draw data the first time DrawData is read. It drops that draw data whenever
 * the watched settings raise OnChanged, and carries the last rectangle into the next instance so a
 * rebuild keeps its position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design.Serialization;

namespace SydeMex.CyriTia.WPF.Export {
  /// <summary>
  /// Generic base that pairs a settings object with the changeable draw data held in
  /// DrawDataChangeble; T is the settings type that subclasses expose through Settings.
  /// </summary>
  internal class TDrawData<T> : TDrawDataBase where T : ISettings {
#region TFieldBox
   private T FSettings;
   internal T Settings {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     get { return this.FSettings; }
   }
#endregion
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected TDrawData(T ASettings, TDrawDataChangeAble ADrawDataChangeAble):base() {
      this.FSettings = ASettings;      
      this.DrawDataChangeble = ADrawDataChangeAble;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Refresh(Object sender, EventArgs e) {      
      if(DrawDataChangeble != null) {
         DrawDataChangeble.SettingChanged(sender, e);
      }      
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    override protected void Close() {      
      base.Close();
      // The settings reference is cleared after the base close, so base cleanup still sees Settings.
      this.FSettings = default(T);
    }  
  }

  internal class TDrawData : TDrawData<ISettings>{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TDrawData(ISettings ASettings):this(ASettings,true){      
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TDrawData(ISettings ASettings, bool ACreateDrawData):base(ASettings, null){
      if (ACreateDrawData) {
        this.DrawDataChangeble = new TDrawDataChangeAbleCell(ASettings);
      }
    }
  }
  
  internal class TDrawDataChangeAbleAdvanced : TDrawDataChangeAble<ISettings> {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TDrawDataChangeAbleAdvanced(ISettings AT):base(AT){ }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override object Clone(bool ResetToDefault) {      
      TDrawDataChangeAbleAdvanced DCA = new TDrawDataChangeAbleAdvanced(this.Settings);      
      // When a reset is requested, the edited values are not copied, so the clone keeps the
      // values its constructor read from the settings and this instance keeps its edits.
      IDrawData SourceDrawData = (object)this as IDrawData;
      if (!ResetToDefault) {
        TDrawDataChangeAble.LoadToClone(DCA, SourceDrawData);
      }
      return DCA;
    }        
  }

  internal class TDrawDataAdvanced : TDrawData<ISettings>{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TDrawDataAdvanced(ISettings ASettings):this(ASettings,true){}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TDrawDataAdvanced(ISettings ASettings, bool ACreateDrawData):base(ASettings, null){
      if (ACreateDrawData) {
        this.DrawDataChangeble = new TDrawDataChangeAbleAdvanced(ASettings);
      }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TDrawDataAdvanced(ISettings ASettings, TDrawDataChangeAbleAdvanced ADrawChangable):base(ASettings, ADrawChangable){}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void DoAfterTextChanged() {
      RefreshStringOnce();
    }
  }

   internal class TDrawDataRefreshable: IDrawAvaliable  {
     /// <summary>
     /// Kept outside the draw data so the position survives invalidation; before the first save it
     /// is the default Rectangle.
     /// </summary>
     private System.Drawing.Rectangle _Rectangle;
     private IDrawData _DrawData;
     public ISettings _Settings;
     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     public TDrawDataRefreshable(ISettings ASettings, IOLAPSettingsBase AOLAPSettingsBase) {
       _Settings = ASettings;
       if (AOLAPSettingsBase != null) {
         // Removing before adding leaves at most one subscription of this handler on the settings.
         AOLAPSettingsBase.OnChanged -= this.Invalide;
         AOLAPSettingsBase.OnChanged += this.Invalide;
       }
     }
     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     public void Invalidate() {
       if (_DrawData != null) {
         _Rectangle = _DrawData.Rect;
       }
       _DrawData = null;
     }     
     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     private void Invalide(Object sender, EventArgs e) {
       Invalidate();
     }
     public IDrawData DrawData {
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       get {        
         // Rebuilt lazily after Invalidate. For example, a saved rectangle of 10,20,100,30 is
         // assigned to the new TDrawDataAdvanced, so the rebuilt instance starts at the same
         // position.
         if (_DrawData == null) {
           _DrawData = new TDrawDataAdvanced(_Settings);
           _DrawData.Rect = _Rectangle;
         }
         return _DrawData;        
       }
     }
     public ISettings Settings {
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       get {
         return _Settings;
       }
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       set {
         _Settings = value;
       }
     }
   }

}
