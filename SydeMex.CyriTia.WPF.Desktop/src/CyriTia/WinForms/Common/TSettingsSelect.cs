/*
 * Selection settings that start transparent with no select mode.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    public class TSettingsSelect : TSettings, ISettingsSizing, ISettingsText
  { 
    TSelectMode _SelectMode;

    public TSettingsSelect() {
      _SelectMode = TSelectMode.None;
      ResetToTransparent();
    }

    public TSelectMode SelectMode { get => _SelectMode; set => _SelectMode = value; }

    public override void Assign(object o) {
      base.Assign(o);
      TSettingsSelect a = o as TSettingsSelect;
      // A source of another type still gets the base copy, but the select mode stays unchanged.
      if (a != null) {
        SelectMode = a.SelectMode;
      }
    }
  }
}
