namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Тип - действие при Drag-and-Drop драге элементов.
    /// </summary>
    internal enum TDragActionType
    {
        /// <summary>
        /// Members have implicit values counted from 0 in declaration order. Inserting or
        /// reordering shifts every later value, which breaks anything that stores or compares them
        /// as numbers.
        /// </summary>
        dtFromDimToDim,		    ///< из размерности в размерность. Например, перенос из списка измерений в список строк.
        dtToUserdefined,   	    ///< в пользовательскую иерархию. 
        dtFromUserDefined,  	///< из пользовательской иерархии.
        dtReorder,		        ///< перестановка (изменение порядка) в списках.
        dtRemoveMeas,		    ///< удаление меры из списков измерений, строк, столбцов, пейджей.
        dtRemoveHier,           ///< удаление иерархии из списков измерений, строк, столбцов, пейджей.
        dtAddHierarchy,         ///< добавление вложенной иерархии в другую иерархию.
        dtAddHierToNewDim,      ///< добавление иерархии в новое измерение.
        dtAddMeasure,			///< добавление меры.
    }
}
