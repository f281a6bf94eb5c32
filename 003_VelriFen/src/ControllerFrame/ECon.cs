namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// Names shared by the binder and the controllers. Most are keys of a control's dictionary,
    /// written literally in the UI dictionary files; ConManager is an object id in the Spring
    /// context, ConVi and ConEna are controller IDs in the controllers manager.
    /// </summary>
    public class ECon
    {
        /// <summary>Untranslated text recorded by CultureCon, used as the resource key.</summary>
        public const string ViewOri = "ViewOri";
        /// <summary>Untranslated tooltip, recorded by CultureCon or given in the dictionary.</summary>
        public const string ToolTipOri = "ToolTipOri";
        /// <summary>"@" list of controllers, resolved by UICntDic into a List of ControllerBase.</summary>
        public const string Controllers = "Controllers";
        /// <summary>"1" in a template clears the control's own keys before the template merge.</summary>
        public const string UIDicReplace = "UIDicReplace";
        /// <summary>ID of the visibility controller in the controllers manager.</summary>
        public const string ConVi = "ConVi";
        /// <summary>ID of the enable controller in the controllers manager.</summary>
        public const string ConEna = "ConEna";
        /// <summary>Name of the template the dictionary was merged from.</summary>
        public const string CntName = "CntName";
        /// <summary>Visibility expression, read by UICntEleParser.</summary>
        public const string Vi = "Vi";
        /// <summary>Enable expression, read by UICntEleParser.</summary>
        public const string Ena = "Ena";
        /// <summary>Validator list, read by ValidateProcessMan.</summary>
        public const string UIValiPara = "UIValiPara";
        /// <summary>Property that holds the control's dictionary, read by reflection.</summary>
        public const string Tag = "Tag";
        /// <summary>Spring object id of the ControllersManager.</summary>
        public const string ConManager = "ConMan";
    }
}
