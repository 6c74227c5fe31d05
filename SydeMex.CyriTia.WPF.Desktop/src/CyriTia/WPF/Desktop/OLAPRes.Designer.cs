namespace SydeMex.CyriTia.WPF.Desktop {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан средствами ResGen (StronglyTypedResourceBuilder)
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл olap.resx, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class OLAPRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal OLAPRes() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SydeMex.CyriTia.WPF.Desktop.OLAPRes", typeof(OLAPRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static System.Drawing.Bitmap book_active_directory {
            get {
                object obj = ResourceManager.GetObject("book_active_directory", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CalcHierarchy {
            get {
                object obj = ResourceManager.GetObject("CalcHierarchy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CalcMeasure {
            get {
                object obj = ResourceManager.GetObject("CalcMeasure", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Calculator {
            get {
                object obj = ResourceManager.GetObject("Calculator", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Control_Timer {
            get {
                object obj = ResourceManager.GetObject("Control_Timer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Control_TimerDIS {
            get {
                object obj = ResourceManager.GetObject("Control_TimerDIS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap delgroup {
            get {
                object obj = ResourceManager.GetObject("delgroup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Help {
            get {
                object obj = ResourceManager.GetObject("Help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hoAttribute {
            get {
                object obj = ResourceManager.GetObject("hoAttribute", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hoParentChild {
            get {
                object obj = ResourceManager.GetObject("hoParentChild", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap houserde {
            get {
                object obj = ResourceManager.GetObject("houserde", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hoUserDefined {
            get {
                object obj = ResourceManager.GetObject("hoUserDefined", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IsBLOB {
            get {
                object obj = ResourceManager.GetObject("IsBLOB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IsBool {
            get {
                object obj = ResourceManager.GetObject("IsBool", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IsNumeric {
            get {
                object obj = ResourceManager.GetObject("IsNumeric", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IsString {
            get {
                object obj = ResourceManager.GetObject("IsString", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Key {
            get {
                object obj = ResourceManager.GetObject("Key", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap logo_90ccw {
            get {
                object obj = ResourceManager.GetObject("logo_90ccw", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap logo_90ccw1 {
            get {
                object obj = ResourceManager.GetObject("logo_90ccw1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MeasureFile {
            get {
                object obj = ResourceManager.GetObject("MeasureFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap NewDocument {
            get {
                object obj = ResourceManager.GetObject("NewDocument", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap OrgChart {
            get {
                object obj = ResourceManager.GetObject("OrgChart", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap OrgChartHS {
            get {
                object obj = ResourceManager.GetObject("OrgChartHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Properties {
            get {
                object obj = ResourceManager.GetObject("Properties", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Redo {
            get {
                object obj = ResourceManager.GetObject("Redo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string reecUnassignedOnAggregate {
            get {
                return ResourceManager.GetString("reecUnassignedOnAggregate", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Refresh {
            get {
                object obj = ResourceManager.GetObject("Refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Refresh_Cancel {
            get {
                object obj = ResourceManager.GetObject("Refresh_Cancel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RefreshDocView {
            get {
                object obj = ResourceManager.GetObject("RefreshDocView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string rsCantWriteToStream {
            get {
                return ResourceManager.GetString("rsCantWriteToStream", resourceCulture);
            }
        }
        
        public static string rsecCantSaveInactiveCube {
            get {
                return ResourceManager.GetString("rsecCantSaveInactiveCube", resourceCulture);
            }
        }
        
        public static string rsecCantWriteObject {
            get {
                return ResourceManager.GetString("rsecCantWriteObject", resourceCulture);
            }
        }
        
        public static string rsecDifferentParentIDTypes {
            get {
                return ResourceManager.GetString("rsecDifferentParentIDTypes", resourceCulture);
            }
        }
        
        public static string rsecDupColumn {
            get {
                return ResourceManager.GetString("rsecDupColumn", resourceCulture);
            }
        }
        
        public static string rsecEmptyCalcColumnName {
            get {
                return ResourceManager.GetString("rsecEmptyCalcColumnName", resourceCulture);
            }
        }
        
        public static string rsecEmptyDataReader {
            get {
                return ResourceManager.GetString("rsecEmptyDataReader", resourceCulture);
            }
        }
        
        public static string rsecEmptyTable {
            get {
                return ResourceManager.GetString("rsecEmptyTable", resourceCulture);
            }
        }
        
        public static string rsecFieldNotFound {
            get {
                return ResourceManager.GetString("rsecFieldNotFound", resourceCulture);
            }
        }
        
        public static string rsecHierarchyAlreadyExists {
            get {
                return ResourceManager.GetString("rsecHierarchyAlreadyExists", resourceCulture);
            }
        }
        
        public static string rsecHierarchyTableOutOfSchema {
            get {
                return ResourceManager.GetString("rsecHierarchyTableOutOfSchema", resourceCulture);
            }
        }
        
        public static string rsecIncorrectBISourceField {
            get {
                return ResourceManager.GetString("rsecIncorrectBISourceField", resourceCulture);
            }
        }
        
        public static string rsecIndexNotFound {
            get {
                return ResourceManager.GetString("rsecIndexNotFound", resourceCulture);
            }
        }
        
        public static string rsecMeasureAlreadyExists {
            get {
                return ResourceManager.GetString("rsecMeasureAlreadyExists", resourceCulture);
            }
        }
        
        public static string rsecMeasureTableOutOfSchema {
            get {
                return ResourceManager.GetString("rsecMeasureTableOutOfSchema", resourceCulture);
            }
        }
        
        public static string rsecMemberIsNullError {
            get {
                return ResourceManager.GetString("rsecMemberIsNullError", resourceCulture);
            }
        }
        
        public static string rsecNoHierarchiesInCube {
            get {
                return ResourceManager.GetString("rsecNoHierarchiesInCube", resourceCulture);
            }
        }
        
        public static string rsecNoHierarchyTable {
            get {
                return ResourceManager.GetString("rsecNoHierarchyTable", resourceCulture);
            }
        }
        
        public static string rsecNoMeasuresInCube {
            get {
                return ResourceManager.GetString("rsecNoMeasuresInCube", resourceCulture);
            }
        }
        
        public static string rsecNoMeasureTable {
            get {
                return ResourceManager.GetString("rsecNoMeasureTable", resourceCulture);
            }
        }
        
        public static string rsecNonLeafDataMember {
            get {
                return ResourceManager.GetString("rsecNonLeafDataMember", resourceCulture);
            }
        }
        
        public static string rsecNoSourceTable {
            get {
                return ResourceManager.GetString("rsecNoSourceTable", resourceCulture);
            }
        }
        
        public static string rsecNotRelatedToFactTable {
            get {
                return ResourceManager.GetString("rsecNotRelatedToFactTable", resourceCulture);
            }
        }
        
        public static string rsecSeveralMeasureTables {
            get {
                return ResourceManager.GetString("rsecSeveralMeasureTables", resourceCulture);
            }
        }
        
        public static string rsecTableNotFound {
            get {
                return ResourceManager.GetString("rsecTableNotFound", resourceCulture);
            }
        }
        
        public static string rsecUnableToConvertDate {
            get {
                return ResourceManager.GetString("rsecUnableToConvertDate", resourceCulture);
            }
        }
        
        public static string rsecUnsupportedAggregationType {
            get {
                return ResourceManager.GetString("rsecUnsupportedAggregationType", resourceCulture);
            }
        }
        
        public static string rsecWrongDimensionField {
            get {
                return ResourceManager.GetString("rsecWrongDimensionField", resourceCulture);
            }
        }
        
        public static string rsecWrongKey {
            get {
                return ResourceManager.GetString("rsecWrongKey", resourceCulture);
            }
        }
        
        public static string rsFor_Hierarchy {
            get {
                return ResourceManager.GetString("rsFor_Hierarchy", resourceCulture);
            }
        }
        
        public static string rsInfoAttributesEditor {
            get {
                return ResourceManager.GetString("rsInfoAttributesEditor", resourceCulture);
            }
        }
        
        public static string rsInvalidDataSource {
            get {
                return ResourceManager.GetString("rsInvalidDataSource", resourceCulture);
            }
        }
        
        public static string rsInvalidDataSource2 {
            get {
                return ResourceManager.GetString("rsInvalidDataSource2", resourceCulture);
            }
        }
        
        public static string rsInvalidDataSource3 {
            get {
                return ResourceManager.GetString("rsInvalidDataSource3", resourceCulture);
            }
        }
        
        public static string rsInvalidStreamFormat {
            get {
                return ResourceManager.GetString("rsInvalidStreamFormat", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject("Save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Task {
            get {
                object obj = ResourceManager.GetObject("Task", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ToBottom1 {
            get {
                object obj = ResourceManager.GetObject("ToBottom1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ToBottom11 {
            get {
                object obj = ResourceManager.GetObject("ToBottom11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ToBottom12 {
            get {
                object obj = ResourceManager.GetObject("ToBottom12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Undo {
            get {
                object obj = ResourceManager.GetObject("Undo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Usial1 {
            get {
                object obj = ResourceManager.GetObject("Usial1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Web {
            get {
                object obj = ResourceManager.GetObject("Web", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap wizard {
            get {
                object obj = ResourceManager.GetObject("wizard", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
