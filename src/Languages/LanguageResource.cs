/*
 * Supplies the text shown in a WPF user interface, one string property per text key. Each property
 * looks its key up in the application's resources every time it is read, so nothing is cached.
 * UpdateCulture picks one of three language dictionaries, sets the calling thread's cultures, and
 * loads that dictionary into slot 0 of the application's merged dictionaries; reads made after
 * that return the new language's text. A single shared instance is exposed through Instance.
 * SetInstance replaces it and returns the one it replaced, and because the lookup method is
 * virtual, a subclass installed that way answers every property.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MultiProjectionAutoAlignment.Languages
{
    /// <summary>
    /// The only state is the culture-to-file map; the text itself lives in the XAML dictionaries.
    /// Every public string property passes a literal key equal to its own name to FindResource. To
    /// add a text, add a property here and add an entry with that same x:Key to each of the three
    /// files named in _resourceFiles. If the key is missing from the active language's file and
    /// from the rest of the application's resources, reading the property throws.
    /// </summary>
    public class LanguageResource
    {
        /// <summary>
        /// Created once, when the type is first used, so Instance is non-null from the start and
        /// stays non-null unless SetInstance is given null. The setter is private, so SetInstance
        /// is the only way to replace it. Code that copied Instance into its own field keeps the
        /// old object after a swap and does not see the replacement.
        /// </summary>
        public static LanguageResource Instance { get; private set; } = new LanguageResource();

        /// <summary>
        /// Example: var previous = SetInstance(custom); and later SetInstance(previous); restores
        /// the earlier state. There is no null check, so SetInstance(null) leaves Instance null,
        /// and every later Instance.Property access throws NullReferenceException until a non-null
        /// instance is set again.
        /// </summary>
        public static LanguageResource SetInstance(LanguageResource instance)
        {
            // This read must happen before the assignment on the next line, or the previous
            // instance could not be returned.
            var current = Instance;
            Instance = instance;
            return current;
        }

        /// <summary>
        /// Maps CultureInfo.Name to the relative path of that language's XAML dictionary. The
        /// dictionary uses the default ordinal comparer, so a culture matches only when its Name
        /// equals a key exactly, including case. The "en-US" entry must stay, because UpdateCulture
        /// falls back to it and then indexes this map with it.
        /// </summary>
        private Dictionary<string, string> _resourceFiles = new Dictionary<string, string>()
        {
            { "ja-JP", "Languages/LanguageResource.ja-JP.xaml" },
            { "en-US", "Languages/LanguageResource.en-US.xaml" },
            { "zh-CN", "Languages/LanguageResource.zh-CN.xaml" }
        };

        /// <summary>
        /// Example: a culture named "fr-FR" is not a key, so ci becomes en-US, both thread cultures
        /// become en-US, and the en-US file is loaded. A neutral culture such as "ja" also falls
        /// back to en-US, because its Name is "ja" and not "ja-JP". Only objects that read the
        /// properties again see the new language. This class raises no change notification, so text
        /// already handed out stays as it was.
        /// </summary>
        public void UpdateCulture(System.Globalization.CultureInfo ci)
        {
            // The null check comes before the application check, so a null argument throws even
            // when no Application is running.
            if (ci == null) throw new ArgumentNullException(nameof(ci));
            // With no WPF Application the method returns at this point. The thread culture and the
            // resources are left unchanged, and the call does nothing instead of failing.
            if (Application.Current is null) return;

            // From here on, ci.Name is always a key of _resourceFiles, so the indexer on the
            // dictionary swap below cannot throw KeyNotFoundException.
            if (!_resourceFiles.ContainsKey(ci.Name)) ci = new System.Globalization.CultureInfo("en-US");

            // Affects culture-sensitive formatting of numbers and dates, and it does so only on
            // the calling thread. Other threads keep their own culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            // Which XAML strings the properties return is decided by the dictionary swap below,
            // not by this setting. This setting matters only to code on this thread that reads
            // culture-specific resources through .NET resource lookup.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
            // Replaces index 0 instead of adding a dictionary, so switching languages many times
            // never stacks up dictionaries. Index 0 is therefore reserved for the language
            // dictionary. The application must already have at least one merged dictionary, or
            // this indexer throws ArgumentOutOfRangeException. WPF searches the application's own
            // entries first and later merged dictionaries before earlier ones, so a key of the
            // same name defined in either place shadows the language file. The thread cultures are
            // set before this line, so if loading the XAML throws, the thread already has the new
            // culture.
            Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary {
                Source = new System.Uri(_resourceFiles[ci.Name], System.UriKind.Relative)
            };
        }

        /// <summary>
        /// Every property goes through this one lookup. It returns null when no Application exists,
        /// and also when the key resolves to a resource that is not a string, because the as cast
        /// yields null in that case. A key found nowhere makes Application.FindResource throw
        /// ResourceReferenceKeyNotFoundException, and that exception comes out of the property
        /// getter. A subclass that overrides this method and is installed with SetInstance changes
        /// what every property returns, for example returning the key itself.
        /// </summary>
        protected virtual string FindResource(string key)
        {
            // Resolved on each call against whatever dictionary is currently at index 0. After
            // UpdateCulture with zh-CN, a read of CommonWindowText_CancelButton searches the
            // application resources, reaches the zh-CN dictionary and returns its string for that
            // key. The same read after switching to ja-JP returns the ja-JP string from the same
            // instance.
            return Application.Current?.FindResource(key) as string;
        }

        #region 共通
        /// <summary>
        /// Text shared across windows: the window name and the navigation and action buttons. Every
        /// getter in this class calls FindResource with a key string identical to its own name.
        /// Renaming a property without changing its key string keeps the old lookup, and changing
        /// only the key breaks the lookup unless all three XAML files change with it.
        /// </summary>
        public string CommonWindowText_WindowName => FindResource("CommonWindowText_WindowName");
        public string CommonWindowText_CancelButton => FindResource("CommonWindowText_CancelButton");
        public string CommonWindowText_BackButton => FindResource("CommonWindowText_BackButton");
        public string CommonWindowText_NextButton => FindResource("CommonWindowText_NextButton");
        public string CommonWindowText_ExecuteButton => FindResource("CommonWindowText_ExecuteButton");
        public string CommonWindowText_FinishButton => FindResource("CommonWindowText_FinishButton");
        public string CommonWindowText_TerminateButton => FindResource("CommonWindowText_TerminateButton");


        /// <summary>
        /// Has the same behaviour as the button texts above. The value reflects the language
        /// dictionary active at the moment of the read, not the one active when the window was
        /// opened.
        /// </summary>
        public string CommonWindowText_SearchProjectorButton => FindResource("CommonWindowText_SearchProjectorButton");

        /// <summary>
        /// Short words used in several places. Each read performs a fresh resource search, so
        /// reading these inside a loop repeats the search for every item. Reading once into a local
        /// gives the same text, as long as UpdateCulture is not called in between.
        /// </summary>
        public string CommonText_Off => FindResource("CommonText_Off");
        public string CommonText_On => FindResource("CommonText_On");
        public string CommonText_Adjust => FindResource("CommonText_Adjust");


        /// <summary>
        /// Confirmation and status messages, returned as stored in the dictionary. When no
        /// Application exists these return null, so a caller that passes them straight to a message
        /// box or to string concatenation gets an empty or missing text rather than an exception.
        /// </summary>
        public string ConfirmMessge_TurnOnPower => FindResource("ConfirmMessge_TurnOnPower");
        public string ConfirmMessge_TurnOffPower => FindResource("ConfirmMessge_TurnOffPower");
        public string ConfirmMessge_TerminateAdjustment => FindResource("ConfirmMessge_TerminateAdjustment");
        public string Messge_NowTerminateAdjustment => FindResource("Messge_NowTerminateAdjustment");
        #endregion

        #region メインプロジェクターコントローラーでのモード選択
        /// <summary>
        /// Labels for the mode selection screen, which offers manual control, alignment and colour
        /// matching groups and the stack, tile and adjustment file buttons. Like every group here,
        /// these strings must be defined under the same keys in the ja-JP, en-US and zh-CN files. A
        /// key present in only one file throws when another language is active.
        /// </summary>
        public string ModeSelectWindowText_ManualControlGroup => FindResource("ModeSelectWindowText_ManualControlGroup");
        public string ModeSelectWindowText_MultiProjectionControllerButton => FindResource("ModeSelectWindowText_MultiProjectionControllerButton");
        public string ModeSelectWindowText_AlignmentGroup => FindResource("ModeSelectWindowText_AlignmentGroup");
        public string ModeSelectWindowText_AutoAlignmentGroup => FindResource("ModeSelectWindowText_AutoAlignmentGroup");
        public string ModeSelectWindowText_ColorMatchingGroup => FindResource("ModeSelectWindowText_ColorMatchingGroup");
        public string ModeSelectWindowText_AutoColorMatchingGroup => FindResource("ModeSelectWindowText_AutoColorMatchingGroup");
        public string ModeSelectWindowText_StackButton => FindResource("ModeSelectWindowText_StackButton");
        public string ModeSelectWindowText_StackCheckButton => FindResource("ModeSelectWindowText_StackCheckButton");
        public string ModeSelectWindowText_TileButton => FindResource("ModeSelectWindowText_TileButton");
        public string ModeSelectWindowText_TileCheckButton => FindResource("ModeSelectWindowText_TileCheckButton");
        public string ModeSelectWindowText_AlignmentAdjustmentFileButton => FindResource("ModeSelectWindowText_AlignmentAdjustmentFileButton");
        public string ModeSelectWindowText_AlignmentAdjustmentFileGroupBox => FindResource("ModeSelectWindowText_AlignmentAdjustmentFileGroupBox");
        public string ModeSelectWindowText_ColorAdjustmentFileButton => FindResource("ModeSelectWindowText_ColorAdjustmentFileButton");
        public string ModeSelectWindowText_ColorAdjustmentFileGroupBox => FindResource("ModeSelectWindowText_ColorAdjustmentFileGroupBox");
        #endregion

        #region 自動アライメント：積層アライメント: 4隅選択
        /// <summary>
        /// Button and label texts for choosing between four-corner selection and reference
        /// projector adjustment on the stack alignment page.
        /// </summary>
        public string StackAlignmentPageText_FourCornerSelectionButton => FindResource("StackAlignmentPageText_FourCornerSelectionButton");
        public string StackAlignmentPageText_ReferenceProjectorAdjustButton => FindResource("StackAlignmentPageText_ReferenceProjectorAdjustButton");
        public string StackAlignmentPageText_FourCornerSelectionLabel => FindResource("StackAlignmentPageText_FourCornerSelectionLabel");
        public string StackAlignmentPageText_ReferenceProjectorAdjustLabel => FindResource("StackAlignmentPageText_ReferenceProjectorAdjustLabel");
        #endregion

        #region プロジェクター選択
        /// <summary>
        /// Texts for the stack projector selection page. The column header properties are usually
        /// read once, when headers are created. Since this class signals nothing when the language
        /// changes, headers built before an UpdateCulture call keep the old text until they are
        /// read again.
        /// </summary>
        public string SelectProjectorForStackPageText_SummaryLabel => FindResource("SelectProjectorForStackPageText_SummaryLabel");

        public string SelectProjectorForStackPageText_ProjectorAddressColumn => FindResource("SelectProjectorForStackPageText_ProjectorAddressColumn");
        public string SelectProjectorForStackPageText_ProjectorNameColumn => FindResource("SelectProjectorForStackPageText_ProjectorNameColumn");
        public string SelectProjectorForStackPageText_ProjectorCommentColumn => FindResource("SelectProjectorForStackPageText_ProjectorCommentColumn");
        public string SelectProjectorForStackPageText_ProjectorPowerColumn => FindResource("SelectProjectorForStackPageText_ProjectorPowerColumn");
        public string SelectProjectorForStackPageText_ProjectorEnableOrDisableColumn => FindResource("SelectProjectorForStackPageText_ProjectorEnableOrDisableColumn");
        /// <summary>
        /// These two form a pair, one text for each value of an availability flag. The caller
        /// chooses which one to show. Both keys must exist in every language file, or a row with
        /// the missing value throws when its text is read.
        /// </summary>
        public string SelectProjectorForStackPageText_AvailableProjectorFalse => FindResource("SelectProjectorForStackPageText_AvailableProjectorFalse");
        public string SelectProjectorForStackPageText_AvailableProjectorTrue => FindResource("SelectProjectorForStackPageText_AvailableProjectorTrue");

        /// <summary>
        /// Texts for the check group, which covers turning the test pattern on and off for the
        /// selected projectors.
        /// </summary>
        public string SelectProjectorForStackPageText_CheckProjectorGroup => FindResource("SelectProjectorForStackPageText_CheckProjectorGroup");
        public string SelectProjectorForStackPageText_CheckProjectorSummaryLabel => FindResource("SelectProjectorForStackPageText_CheckProjectorSummaryLabel");
        public string SelectProjectorForStackPageText_TestPatternOnButton => FindResource("SelectProjectorForStackPageText_TestPatternOnButton");
        public string SelectProjectorForStackPageText_TestPatternOffButton => FindResource("SelectProjectorForStackPageText_TestPatternOffButton");

        /// <summary>
        /// Texts for the reference projector selection group and its on and off check buttons.
        /// </summary>
        public string SelectProjectorForStackPageText_SelectReferenceGroup => FindResource("SelectProjectorForStackPageText_SelectReferenceGroup");
        public string SelectProjectorForStackPageText_SelectReferenceSummaryLabel => FindResource("SelectProjectorForStackPageText_SelectReferenceSummaryLabel");
        public string SelectProjectorForStackPageText_CheckSelectedReferenceOnButton => FindResource("SelectProjectorForStackPageText_CheckSelectedReferenceOnButton");
        public string SelectProjectorForStackPageText_CheckSelectedReferenceOffButton => FindResource("SelectProjectorForStackPageText_CheckSelectedReferenceOffButton");

        /// <summary>
        /// Warning messages for this page. Which condition shows which warning is decided by the
        /// caller; this class only looks up the text.
        /// </summary>
        public string SelectProjectorForStackPageText_NotSelectProjectorWarnMessage => FindResource("SelectProjectorForStackPageText_NotSelectProjectorWarnMessage");
        public string SelectProjectorForStackPageText_DifferenceResolutionWarnMessage => FindResource("SelectProjectorForStackPageText_DifferenceResolutionWarnMessage");
        public string SelectProjectorForStackPageText_NotSelectReferenceProjectorWarnMessage => FindResource("SelectProjectorForStackPageText_NotSelectReferenceProjectorWarnMessage");
        #endregion

        #region タイルタレイアウト選択
        /// <summary>
        /// Texts for the tile layout page: the layout list with its row and column headers and the
        /// number-of-stack label.
        /// </summary>
        public string TileLayoutPageText_SelectLayoutGroup => FindResource("TileLayoutPageText_SelectLayoutGroup");
        public string TileLayoutPageText_SummaryLabel => FindResource("TileLayoutPageText_SummaryLabel");
        public string TileLayoutPageText_LayoutListLabel => FindResource("TileLayoutPageText_LayoutListLabel");
        public string TileLayoutPageText_LayoutListRowColumn => FindResource("TileLayoutPageText_LayoutListRowColumn");
        public string TileLayoutPageText_LayoutListColumnColumn => FindResource("TileLayoutPageText_LayoutListColumnColumn");
        public string TileLayoutPageText_NumberOfStackLabel => FindResource("TileLayoutPageText_NumberOfStackLabel");

        /// <summary>
        /// Texts for assigning projectors to tiles. The list column names repeat those of the stack
        /// selection page but use their own keys, so each language file can word them differently
        /// and each needs both sets.
        /// </summary>
        public string TileLayoutPageText_AssignProjectorGroup => FindResource("TileLayoutPageText_AssignProjectorGroup");
        public string TileLayoutPageText_AssignProjectorSummaryLabel => FindResource("TileLayoutPageText_AssignProjectorSummaryLabel");
        public string TileLayoutPageText_SelectProjectorListAssignColumn => FindResource("TileLayoutPageText_SelectProjectorListAssignColumn");
        public string TileLayoutPageText_SelectProjectorListAddressColumn => FindResource("TileLayoutPageText_SelectProjectorListAddressColumn");
        public string TileLayoutPageText_SelectProjectorListNameColumn => FindResource("TileLayoutPageText_SelectProjectorListNameColumn");
        public string TileLayoutPageText_SelectProjectorListCommentColumn => FindResource("TileLayoutPageText_SelectProjectorListCommentColumn");
        public string TileLayoutPageText_SelectProjectorListPowerColumn => FindResource("TileLayoutPageText_SelectProjectorListPowerColumn");
        public string TileLayoutPageText_SelectProjectorListEnableOrDisableColumn => FindResource("TileLayoutPageText_SelectProjectorListEnableOrDisableColumn");
        /// <summary>
        /// An availability pair with the same behaviour as the stack page pair, under keys specific
        /// to the tile layout page.
        /// </summary>
        public string TileLayoutPageText_AvailableProjectorFalse => FindResource("TileLayoutPageText_AvailableProjectorFalse");
        public string TileLayoutPageText_AvailableProjectorTrue => FindResource("TileLayoutPageText_AvailableProjectorTrue");
        /// <summary>
        /// Warning texts for the tile assignment step. Their conditions are checked by the caller;
        /// these getters only return the text.
        /// </summary>
        public string TileLayoutPageText_NotSelectProjectorWarnMessage => FindResource("TileLayoutPageText_NotSelectProjectorWarnMessage");
        public string TileLayoutPageText_CannotAssignOverStackNumWarnMessage => FindResource("TileLayoutPageText_CannotAssignOverStackNumWarnMessage");
        public string TileLayoutPageText_DifferenceResolutionWarnMessage => FindResource("TileLayoutPageText_DifferenceResolutionWarnMessage");
        #endregion

        #region エッジブレンド幅設定
        /// <summary>
        /// Texts for the edge blend width page. The pixel unit text and the input warning label and
        /// message are separate keys, so a caller can compose them.
        /// </summary>
        public string EdgeBlendWidthPage_SummaryLabel => FindResource("EdgeBlendWidthPage_SummaryLabel");
        public string EdgeBlendWidthPage_EdgeBlendWidthGroup => FindResource("EdgeBlendWidthPage_EdgeBlendWidthGroup");
        public string EdgeBlendWidthPage_HorizontalLabel => FindResource("EdgeBlendWidthPage_HorizontalLabel");
        public string EdgeBlendWidthPage_VerticalLabel => FindResource("EdgeBlendWidthPage_VerticalLabel");
        public string EdgeBlendWidthPage_Pixel => FindResource("EdgeBlendWidthPage_Pixel");
        public string EdgeBlendWidthPage_InputWarningLabel => FindResource("EdgeBlendWidthPage_InputWarningLabel");
        public string EdgeBlendWidthPage_InputWarningMessage => FindResource("EdgeBlendWidthPage_InputWarningMessage");
        #endregion

        #region カメラ選択
        /// <summary>
        /// Texts for the camera selection page: search, placement description and live view
        /// brightness labels.
        /// </summary>
        public string SelectCameraPage_SearchCameraButton => FindResource("SelectCameraPage_SearchCameraButton");
        public string SelectCameraPage_SummaryLabel => FindResource("SelectCameraPage_SummaryLabel");
        public string SelectCameraPage_CameraPlacementDescriptionLabel => FindResource("SelectCameraPage_CameraPlacementDescriptionLabel");

        public string SelectCameraPage_NotConnectCameraWarnMessage => FindResource("SelectCameraPage_NotConnectCameraWarnMessage");
        public string SelectCameraPage_AdjustLiveViewBrightnessLabel => FindResource("SelectCameraPage_AdjustLiveViewBrightnessLabel");
        /// <summary>
        /// Ends of the brightness adjustment scale for the live view.
        /// </summary>
        public string SelectCameraPage_LightLabel => FindResource("SelectCameraPage_LightLabel");
        public string SelectCameraPage_DarkLabel => FindResource("SelectCameraPage_DarkLabel");
        /// <summary>
        /// White balance label and summary, followed by one text for each white balance choice
        /// offered on this page.
        /// </summary>
        public string SelectCameraPage_WhiteBalanceLabel => FindResource("SelectCameraPage_WhiteBalanceLabel");
        public string SelectCameraPage_WhiteBalanceSummaryLabel => FindResource("SelectCameraPage_WhiteBalanceSummaryLabel");
        public string SelectCameraPage_Cloudy => FindResource("SelectCameraPage_Cloudy");
        public string SelectCameraPage_Daylight => FindResource("SelectCameraPage_Daylight");
        public string SelectCameraPage_Shade => FindResource("SelectCameraPage_Shade");
        public string SelectCameraPage_Tangsten => FindResource("SelectCameraPage_Tangsten");
        /// <summary>
        /// As on every line, the key is this property's name copied exactly. The XAML entry must
        /// use this key exactly as it appears on this line, not a form matched to the neighbouring
        /// properties.
        /// </summary>
        public string SelectCameraPate_Fluorescent => FindResource("SelectCameraPate_Fluorescent");
        /// <summary>
        /// Text for the focus adjustment control on the camera page.
        /// </summary>
        public string SelectCameraPage_FocusAdjust => FindResource("SelectCameraPage_FocusAdjust");
        #endregion

        #region 自動アライメント：4隅調整
        /// <summary>
        /// Texts for the four-corner adjustment page, including the warning shown when a corner
        /// cannot be moved.
        /// </summary>
        public string FourConerAdjustmentPageText_SummaryLabel => FindResource("FourConerAdjustmentPageText_SummaryLabel");
        public string FourConerAdjustmentPageText_SelectCornerGroup => FindResource("FourConerAdjustmentPageText_SelectCornerGroup");
        public string FourConerAdjustmentPageText_AdjustCornerGroup => FindResource("FourConerAdjustmentPageText_AdjustCornerGroup");
        public string FourConerAdjustmentPageText_CannotMoveWarnMessage => FindResource("FourConerAdjustmentPageText_CannotMoveWarnMessage");
        #endregion

        #region 自動アライメント：完了
        /// <summary>
        /// Result message for the page that ends auto alignment.
        /// </summary>
        public string AutoAlignmentCompletePageText_ResultMessage => FindResource("AutoAlignmentCompletePageText_ResultMessage");
        #endregion

        #region 自動色整合: 自外線カメラ色検出
        /// <summary>
        /// Texts for the colour detection page that precedes colour matching. The projector details
        /// columns (product name, IP address, serial number, power and support) are separate keys
        /// from the similar columns on the matching and tweak pages below.
        /// </summary>
        public string ColorDetectPage_SummaryLabel => FindResource("ColorDetectPage_SummaryLabel");
        public string ColorDetectPage_ProductName => FindResource("ColorDetectPage_ProductName");
        public string ColorDetectPage_IpAddress => FindResource("ColorDetectPage_IpAddress");
        public string ColorDetectPage_SerialNumber => FindResource("ColorDetectPage_SerialNumber");
        public string ColorDetectPage_Power => FindResource("ColorDetectPage_Power");
        public string ColorDetectPage_IsSupport => FindResource("ColorDetectPage_IsSupport");
        /// <summary>
        /// Text pair for the support column. The caller picks one based on a support flag; this
        /// class does not compute it.
        /// </summary>
        public string ColorDetectPage_NotSupported => FindResource("ColorDetectPage_NotSupported");
        public string ColorDetectPage_Supported => FindResource("ColorDetectPage_Supported");
        /// <summary>
        /// Texts for camera selection, live view brightness and the search, measurement and next
        /// buttons on the colour detection page.
        /// </summary>
        public string ColorDetectPage_CameraSelectSummary => FindResource("ColorDetectPage_CameraSelectSummary");
        public string ColorDetectPage_AdjustLiveViewBrightnessLabel => FindResource("ColorDetectPage_AdjustLiveViewBrightnessLabel");
        public string ColorDetectPage_LightLabel => FindResource("ColorDetectPage_LightLabel");
        public string ColorDetectPage_DarkLabel => FindResource("ColorDetectPage_DarkLabel");
        public string ColorDetectPage_SearchButton => FindResource("ColorDetectPage_SearchButton");
        public string ColorDetectPage_MeasurementButton => FindResource("ColorDetectPage_MeasurementButton");
        public string ColorDetectPage_NextButton => FindResource("ColorDetectPage_NextButton");
        /// <summary>
        /// Texts for combinations the page rejects. Which projectors trigger them is decided
        /// outside this class.
        /// </summary>
        public string ColorDetectPage_IncorrectCombination => FindResource("ColorDetectPage_IncorrectCombination");
        public string ColorDetectPage_OldProjectorExist => FindResource("ColorDetectPage_OldProjectorExist");
        #endregion

        #region 自動色整合: 色調整
        /// <summary>
        /// Texts for the colour matching page: reference projector details and reference white
        /// choices (an automatic ratio or a user setting).
        /// </summary>
        public string ColorMatchingPage_ReferenceProjectorLabel => FindResource("ColorMatchingPage_ReferenceProjectorLabel");
        public string ColorMatchingPage_ProductName => FindResource("ColorMatchingPage_ProductName");
        public string ColorMatchingPage_IpAddress => FindResource("ColorMatchingPage_IpAddress");
        public string ColorMatchingPage_SerialNumber => FindResource("ColorMatchingPage_SerialNumber");
        public string ColorMatchingPage_ReferenceWhiteLabel => FindResource("ColorMatchingPage_ReferenceWhiteLabel");
        public string ColorMatchingPage_ReferenceWhiteAutoRagio => FindResource("ColorMatchingPage_ReferenceWhiteAutoRagio");
        public string ColorMatchingPage_ReferenceWhiteUserSettingRagio => FindResource("ColorMatchingPage_ReferenceWhiteUserSettingRagio");
        /// <summary>
        /// Buttons that show and clear the reference white, plus the brightness option and the back
        /// and adjust buttons.
        /// </summary>
        public string ColorMatchingPage_ReferenceWhiteButton => FindResource("ColorMatchingPage_ReferenceWhiteButton");
        public string ColorMatchingPage_ReferenceWhiteOffButton => FindResource("ColorMatchingPage_ReferenceWhiteOffButton");
        public string ColorMatchingPage_BrightnessCheckBox => FindResource("ColorMatchingPage_BrightnessCheckBox");
        public string ColorMatchingPage_BackButton => FindResource("ColorMatchingPage_BackButton");
        public string ColorMatchingPage_AdjustButton => FindResource("ColorMatchingPage_AdjustButton");
        /// <summary>
        /// The tweak button and its two description lines are separate keys, so each language file
        /// can split the description differently.
        /// </summary>
        public string ColorMatchingPage_TweakButton => FindResource("ColorMatchingPage_TweakButton");
        public string ColorMatchingPage_TweakDescription01 => FindResource("ColorMatchingPage_TweakDescription01");
        public string ColorMatchingPage_TweakDescription02 => FindResource("ColorMatchingPage_TweakDescription02");
        #endregion

        #region 自動色整合: 調整
        /// <summary>
        /// Texts for the colour tweak page: projector selection with select all and deselect all,
        /// followed by the same three detail columns as the other colour pages under this page's
        /// own keys.
        /// </summary>
        public string ColorTweakPage_ProjectorSelectionLabel => FindResource("ColorTweakPage_ProjectorSelectionLabel");
        public string ColorTweakPage_AllSelectionButton => FindResource("ColorTweakPage_AllSelectionButton");
        public string ColorTweakPage_AllDeselectionButton => FindResource("ColorTweakPage_AllDeselectionButton");

        public string ColorTweakPage_ProductName => FindResource("ColorTweakPage_ProductName");
        public string ColorTweakPage_IpAddress => FindResource("ColorTweakPage_IpAddress");
        public string ColorTweakPage_SerialNumber => FindResource("ColorTweakPage_SerialNumber");

        /// <summary>
        /// Group title and off option for the calibration pattern shown during tweaking.
        /// </summary>
        public string ColorTweakPage_CalibPatternGroupBox => FindResource("ColorTweakPage_CalibPatternGroupBox");
        public string ColorTweakPage_CalibPatternOff => FindResource("ColorTweakPage_CalibPatternOff");

        /// <summary>
        /// Labels for single projector adjustment. RedLabel, GreenLabel, BlueLabel and
        /// BrightnessLabel label the adjustment values. The ColorWhite, ColorRed, ColorGreen and
        /// ColorBlue labels are separate keys, so each can be worded differently from the plain
        /// channel labels.
        /// </summary>
        public string ColorTweakPage_SingleAdjustGroupBox => FindResource("ColorTweakPage_SingleAdjustGroupBox");
        public string ColorTweakPage_RedLabel => FindResource("ColorTweakPage_RedLabel");
        public string ColorTweakPage_GreenLabel => FindResource("ColorTweakPage_GreenLabel");
        public string ColorTweakPage_BlueLabel => FindResource("ColorTweakPage_BlueLabel");
        public string ColorTweakPage_BrightnessLabel => FindResource("ColorTweakPage_BrightnessLabel");
        public string ColorTweakPage_ColorWhiteLabel => FindResource("ColorTweakPage_ColorWhiteLabel");
        public string ColorTweakPage_ColorRedLabel => FindResource("ColorTweakPage_ColorRedLabel");
        public string ColorTweakPage_ColorGreenLabel => FindResource("ColorTweakPage_ColorGreenLabel");
        public string ColorTweakPage_ColorBlueLabel => FindResource("ColorTweakPage_ColorBlueLabel");

        /// <summary>
        /// Action buttons on the tweak page: back, reset, default and save.
        /// </summary>
        public string ColorTweakPage_BackButton => FindResource("ColorTweakPage_BackButton");
        public string ColorTweakPage_ResetButton => FindResource("ColorTweakPage_ResetButton");
        public string ColorTweakPage_DefaultButton => FindResource("ColorTweakPage_DefaultButton");
        public string ColorTweakPage_SaveButton => FindResource("ColorTweakPage_SaveButton");
        /// <summary>
        /// Prompt and controls for saving to a file and opening one, each with a button text and a
        /// separate description text.
        /// </summary>
        public string ColorTweakPage_UrgeSaveLabel => FindResource("ColorTweakPage_UrgeSaveLabel");
        public string ColorTweakPage_FileSaveButton => FindResource("ColorTweakPage_FileSaveButton");
        public string ColorTweakPage_FileSaveDescriptionLabel => FindResource("ColorTweakPage_FileSaveDescriptionLabel");
        public string ColorTweakPage_OpenButton => FindResource("ColorTweakPage_OpenButton");
        public string ColorTweakPage_OpenDescriptionLabel => FindResource("ColorTweakPage_OpenDescriptionLabel");
        #endregion

        #region プロジェクターコントローラー
        /// <summary>
        /// Texts for the projector controller window, starting with the select all and deselect all
        /// buttons shared by its tabs.
        /// </summary>
        public string ProjectorControllerText_CommonText_SelectAllProjectorButton => FindResource("ProjectorControllerText_CommonText_SelectAllProjectorButton");
        public string ProjectorControllerText_CommonText_DeselectAllProjectorButton => FindResource("ProjectorControllerText_CommonText_DeselectAllProjectorButton");

        /// <summary>
        /// Column headers of the projector list. They cover basic state, focus, keystone and corner
        /// adjustment, blending and picture settings. The corner adjustment header has one key of
        /// its own and one key for each of the four corners.
        /// </summary>
        public string ProjectorControllerText_Column_IPAddress => FindResource("ProjectorControllerText_Column_IPAddress");
        public string ProjectorControllerText_Column_ProjectorName => FindResource("ProjectorControllerText_Column_ProjectorName");
        public string ProjectorControllerText_Column_ProjectorComment => FindResource("ProjectorControllerText_Column_ProjectorComment");
        public string ProjectorControllerText_Column_Power => FindResource("ProjectorControllerText_Column_Power");
        public string ProjectorControllerText_Column_Blank => FindResource("ProjectorControllerText_Column_Blank");
        public string ProjectorControllerText_Column_InputSource => FindResource("ProjectorControllerText_Column_InputSource");
        public string ProjectorControllerText_Column_TestPattern => FindResource("ProjectorControllerText_Column_TestPattern");

        public string ProjectorControllerText_Column_MarginalFocus => FindResource("ProjectorControllerText_Column_MarginalFocus");

        public string ProjectorControllerText_Column_KeystoneMode => FindResource("ProjectorControllerText_Column_KeystoneMode");
        public string ProjectorControllerText_Column_HorizVertKeystone => FindResource("ProjectorControllerText_Column_HorizVertKeystone");

        public string ProjectorControllerText_Column_CornerAdjustment => FindResource("ProjectorControllerText_Column_CornerAdjustment");
        public string ProjectorControllerText_Column_CornerAdjustmentTopLeft => FindResource("ProjectorControllerText_Column_CornerAdjustmentTopLeft");
        public string ProjectorControllerText_Column_CornerAdjustmentTopRight => FindResource("ProjectorControllerText_Column_CornerAdjustmentTopRight");
        public string ProjectorControllerText_Column_CornerAdjustmentBottomLeft => FindResource("ProjectorControllerText_Column_CornerAdjustmentBottomLeft");
        public string ProjectorControllerText_Column_CornerAdjustmentBottomRight => FindResource("ProjectorControllerText_Column_CornerAdjustmentBottomRight");

        public string ProjectorControllerText_Column_EdgeBlending => FindResource("ProjectorControllerText_Column_EdgeBlending");
        public string ProjectorControllerText_Column_BlendWidth => FindResource("ProjectorControllerText_Column_BlendWidth");
        public string ProjectorControllerText_Column_StartPosition => FindResource("ProjectorControllerText_Column_StartPosition");
        public string ProjectorControllerText_Column_BlendMarker => FindResource("ProjectorControllerText_Column_BlendMarker");
        public string ProjectorControllerText_Column_ColorBlending => FindResource("ProjectorControllerText_Column_ColorBlending");
        public string ProjectorControllerText_Column_ColorBlendingAdjustment=> FindResource("ProjectorControllerText_Column_ColorBlendingAdjustment");

        /// <summary>
        /// Headers for the picture setting columns.
        /// </summary>
        public string ProjectorControllerText_Column_ImageMode => FindResource("ProjectorControllerText_Column_ImageMode");
        public string ProjectorControllerText_Column_Sharpness => FindResource("ProjectorControllerText_Column_Sharpness");
        public string ProjectorControllerText_Column_ScreenColor => FindResource("ProjectorControllerText_Column_ScreenColor");
        public string ProjectorControllerText_Column_ScreenColorGain => FindResource("ProjectorControllerText_Column_ScreenColorGain");

        /// <summary>
        /// Eight power status texts, covering the stable states and the transitions between them.
        /// Mapping a projector's reported status to one of these is the caller's job. A status with
        /// no matching property has no text here.
        /// </summary>
        public string ProjectorControllerText_PowerStatusValues_Off => FindResource("ProjectorControllerText_PowerStatusValues_Off");
        public string ProjectorControllerText_PowerStatusValues_Off2On => FindResource("ProjectorControllerText_PowerStatusValues_Off2On");
        public string ProjectorControllerText_PowerStatusValues_On2Off => FindResource("ProjectorControllerText_PowerStatusValues_On2Off");
        public string ProjectorControllerText_PowerStatusValues_On => FindResource("ProjectorControllerText_PowerStatusValues_On");
        public string ProjectorControllerText_PowerStatusValues_On2PowerManagementMode => FindResource("ProjectorControllerText_PowerStatusValues_On2PowerManagementMode");
        public string ProjectorControllerText_PowerStatusValues_PowerManagementMode => FindResource("ProjectorControllerText_PowerStatusValues_PowerManagementMode");
        public string ProjectorControllerText_PowerStatusValues_PowerManagementMode2On => FindResource("ProjectorControllerText_PowerStatusValues_PowerManagementMode2On");
        public string ProjectorControllerText_PowerStatusValues_PowerManagementMode2Off => FindResource("ProjectorControllerText_PowerStatusValues_PowerManagementMode2Off");

        /// <summary>
        /// Sixteen input source texts, including combined names such as HDMI_HDMI1 and
        /// DisplayPort_DP1 and a not-selectable entry. Each is an independent key, so a language
        /// file may translate some and keep others literal.
        /// </summary>
        public string ProjectorControllerText_InputSourceValues_Drgb => FindResource("ProjectorControllerText_InputSourceValues_Drgb");
        public string ProjectorControllerText_InputSourceValues_Argb1 => FindResource("ProjectorControllerText_InputSourceValues_Argb1");
        public string ProjectorControllerText_InputSourceValues_Argb2 => FindResource("ProjectorControllerText_InputSourceValues_Argb2");
        public string ProjectorControllerText_InputSourceValues_Compornent => FindResource("ProjectorControllerText_InputSourceValues_Compornent");
        public string ProjectorControllerText_InputSourceValues_Hdmi => FindResource("ProjectorControllerText_InputSourceValues_Hdmi");
        public string ProjectorControllerText_InputSourceValues_Usb => FindResource("ProjectorControllerText_InputSourceValues_Usb");
        public string ProjectorControllerText_InputSourceValues_Hdmi1 => FindResource("ProjectorControllerText_InputSourceValues_Hdmi1");
        public string ProjectorControllerText_InputSourceValues_Hdmi2 => FindResource("ProjectorControllerText_InputSourceValues_Hdmi2");
        public string ProjectorControllerText_InputSourceValues_DisplayPort=> FindResource("ProjectorControllerText_InputSourceValues_DisplayPort");
        public string ProjectorControllerText_InputSourceValues_Lan=> FindResource("ProjectorControllerText_InputSourceValues_Lan");
        public string ProjectorControllerText_InputSourceValues_HDBaseT=> FindResource("ProjectorControllerText_InputSourceValues_HDBaseT");
        public string ProjectorControllerText_InputSourceValues_DP2=> FindResource("ProjectorControllerText_InputSourceValues_DP2");
        public string ProjectorControllerText_InputSourceValues_DP1X2=> FindResource("ProjectorControllerText_InputSourceValues_DP1X2");
        public string ProjectorControllerText_InputSourceValues_HDMI_HDMI1=> FindResource("ProjectorControllerText_InputSourceValues_HDMI_HDMI1");
        public string ProjectorControllerText_InputSourceValues_DisplayPort_DP1=> FindResource("ProjectorControllerText_InputSourceValues_DisplayPort_DP1");
        public string ProjectorControllerText_InputSourceValues_NotSelectable => FindResource("ProjectorControllerText_InputSourceValues_NotSelectable");

        /// <summary>
        /// Twenty-eight test pattern names. The tooltip group below has one property with the same
        /// suffix for each of them, so adding a pattern means adding both keys to all three
        /// language files.
        /// </summary>
        public string ProjectorControllerText_TestPatternValues_Off => FindResource("ProjectorControllerText_TestPatternValues_Off");
        public string ProjectorControllerText_TestPatternValues_ColorBar => FindResource("ProjectorControllerText_TestPatternValues_ColorBar");
        public string ProjectorControllerText_TestPatternValues_HorizontalStairStep1 => FindResource("ProjectorControllerText_TestPatternValues_HorizontalStairStep1");
        public string ProjectorControllerText_TestPatternValues_HorizontalStairStep2 => FindResource("ProjectorControllerText_TestPatternValues_HorizontalStairStep2");
        public string ProjectorControllerText_TestPatternValues_HorizontalStairStep3 => FindResource("ProjectorControllerText_TestPatternValues_HorizontalStairStep3");
        public string ProjectorControllerText_TestPatternValues_VerticalStairStep1 => FindResource("ProjectorControllerText_TestPatternValues_VerticalStairStep1");
        public string ProjectorControllerText_TestPatternValues_VerticalStairStep2 => FindResource("ProjectorControllerText_TestPatternValues_VerticalStairStep2");
        public string ProjectorControllerText_TestPatternValues_VerticalStairStep3 => FindResource("ProjectorControllerText_TestPatternValues_VerticalStairStep3");
        public string ProjectorControllerText_TestPatternValues_RasterFullWhite => FindResource("ProjectorControllerText_TestPatternValues_RasterFullWhite");
        public string ProjectorControllerText_TestPatternValues_RasterFullRed => FindResource("ProjectorControllerText_TestPatternValues_RasterFullRed");
        public string ProjectorControllerText_TestPatternValues_RasterFullGreen => FindResource("ProjectorControllerText_TestPatternValues_RasterFullGreen");
        public string ProjectorControllerText_TestPatternValues_RasterFullBlue => FindResource("ProjectorControllerText_TestPatternValues_RasterFullBlue");
        public string ProjectorControllerText_TestPatternValues_RasterHalfWhite => FindResource("ProjectorControllerText_TestPatternValues_RasterHalfWhite");
        public string ProjectorControllerText_TestPatternValues_RasterHalfRed => FindResource("ProjectorControllerText_TestPatternValues_RasterHalfRed");
        public string ProjectorControllerText_TestPatternValues_RasterHalfGreen => FindResource("ProjectorControllerText_TestPatternValues_RasterHalfGreen");
        public string ProjectorControllerText_TestPatternValues_RasterHalfBlue => FindResource("ProjectorControllerText_TestPatternValues_RasterHalfBlue");
        public string ProjectorControllerText_TestPatternValues_HorizontalStairStepColor => FindResource("ProjectorControllerText_TestPatternValues_HorizontalStairStepColor");
        public string ProjectorControllerText_TestPatternValues_VerticalStairStepColor => FindResource("ProjectorControllerText_TestPatternValues_VerticalStairStepColor");
        public string ProjectorControllerText_TestPatternValues_Checker1 => FindResource("ProjectorControllerText_TestPatternValues_Checker1");
        public string ProjectorControllerText_TestPatternValues_Checker2 => FindResource("ProjectorControllerText_TestPatternValues_Checker2");
        public string ProjectorControllerText_TestPatternValues_Multi1 => FindResource("ProjectorControllerText_TestPatternValues_Multi1");
        public string ProjectorControllerText_TestPatternValues_Multi2 => FindResource("ProjectorControllerText_TestPatternValues_Multi2");
        public string ProjectorControllerText_TestPatternValues_Character => FindResource("ProjectorControllerText_TestPatternValues_Character");
        public string ProjectorControllerText_TestPatternValues_Focus => FindResource("ProjectorControllerText_TestPatternValues_Focus");
        public string ProjectorControllerText_TestPatternValues_Border => FindResource("ProjectorControllerText_TestPatternValues_Border");
        public string ProjectorControllerText_TestPatternValues_CrossHatch8 => FindResource("ProjectorControllerText_TestPatternValues_CrossHatch8");
        public string ProjectorControllerText_TestPatternValues_CrossHatch12 => FindResource("ProjectorControllerText_TestPatternValues_CrossHatch12");
        public string ProjectorControllerText_TestPatternValues_CrossHatch4 => FindResource("ProjectorControllerText_TestPatternValues_CrossHatch4");

        /// <summary>
        /// Texts for the two keystone modes, matching the horizontal/vertical and corner adjustment
        /// options of the keystone tab.
        /// </summary>
        public string ProjectorControllerText_KeystoneModeValues_HorizVertKeystone => FindResource("ProjectorControllerText_KeystoneModeValues_HorizVertKeystone");
        public string ProjectorControllerText_KeystoneModeValues_CornerAdjustment => FindResource("ProjectorControllerText_KeystoneModeValues_CornerAdjustment");

        /// <summary>
        /// Image mode names. Like every value text here, they carry only display text; which mode a
        /// projector is in is mapped by the caller.
        /// </summary>
        public string ProjectorControllerText_ImageModeValues_Standard => FindResource("ProjectorControllerText_ImageModeValues_Standard");
        public string ProjectorControllerText_ImageModeValues_Presentation => FindResource("ProjectorControllerText_ImageModeValues_Presentation");
        public string ProjectorControllerText_ImageModeValues_VividPhoto => FindResource("ProjectorControllerText_ImageModeValues_VividPhoto");
        public string ProjectorControllerText_ImageModeValues_Dynamic => FindResource("ProjectorControllerText_ImageModeValues_Dynamic");
        public string ProjectorControllerText_ImageModeValues_Video => FindResource("ProjectorControllerText_ImageModeValues_Video");
        public string ProjectorControllerText_ImageModeValues_Cinema => FindResource("ProjectorControllerText_ImageModeValues_Cinema");
        public string ProjectorControllerText_ImageModeValues_PhotoSrgb => FindResource("ProjectorControllerText_ImageModeValues_PhotoSrgb");
        public string ProjectorControllerText_ImageModeValues_DicomSim=> FindResource("ProjectorControllerText_ImageModeValues_DicomSim");
        public string ProjectorControllerText_ImageModeValues_Multi => FindResource("ProjectorControllerText_ImageModeValues_Multi");

        /// <summary>
        /// Screen colour option names, in the same order as the standard, greenboard and adjust
        /// buttons of the colour setting tab.
        /// </summary>
        public string ProjectorControllerText_ScreenColorValues_Starnderd => FindResource("ProjectorControllerText_ScreenColorValues_Starnderd");
        public string ProjectorControllerText_ScreenColorValues_Greenboard => FindResource("ProjectorControllerText_ScreenColorValues_Greenboard");
        public string ProjectorControllerText_ScreenColorValues_Adjust => FindResource("ProjectorControllerText_ScreenColorValues_Adjust");

        /// <summary>
        /// Tooltip texts, one for each test pattern name above with the same suffix. Keeping the
        /// two groups in step keeps every pattern entry with both a name and a tooltip.
        /// </summary>
        public string ProjectorControllerText_TestPatternTooltip_Off => FindResource("ProjectorControllerText_TestPatternTooltip_Off");
        public string ProjectorControllerText_TestPatternTooltip_ColorBar => FindResource("ProjectorControllerText_TestPatternTooltip_ColorBar");
        public string ProjectorControllerText_TestPatternTooltip_HorizontalStairStep1 => FindResource("ProjectorControllerText_TestPatternTooltip_HorizontalStairStep1");
        public string ProjectorControllerText_TestPatternTooltip_HorizontalStairStep2 => FindResource("ProjectorControllerText_TestPatternTooltip_HorizontalStairStep2");
        public string ProjectorControllerText_TestPatternTooltip_HorizontalStairStep3 => FindResource("ProjectorControllerText_TestPatternTooltip_HorizontalStairStep3");
        public string ProjectorControllerText_TestPatternTooltip_VerticalStairStep1 => FindResource("ProjectorControllerText_TestPatternTooltip_VerticalStairStep1");
        public string ProjectorControllerText_TestPatternTooltip_VerticalStairStep2 => FindResource("ProjectorControllerText_TestPatternTooltip_VerticalStairStep2");
        public string ProjectorControllerText_TestPatternTooltip_VerticalStairStep3 => FindResource("ProjectorControllerText_TestPatternTooltip_VerticalStairStep3");
        public string ProjectorControllerText_TestPatternTooltip_RasterFullWhite => FindResource("ProjectorControllerText_TestPatternTooltip_RasterFullWhite");
        public string ProjectorControllerText_TestPatternTooltip_RasterFullRed => FindResource("ProjectorControllerText_TestPatternTooltip_RasterFullRed");
        public string ProjectorControllerText_TestPatternTooltip_RasterFullGreen => FindResource("ProjectorControllerText_TestPatternTooltip_RasterFullGreen");
        public string ProjectorControllerText_TestPatternTooltip_RasterFullBlue => FindResource("ProjectorControllerText_TestPatternTooltip_RasterFullBlue");
        public string ProjectorControllerText_TestPatternTooltip_RasterHalfWhite => FindResource("ProjectorControllerText_TestPatternTooltip_RasterHalfWhite");
        public string ProjectorControllerText_TestPatternTooltip_RasterHalfRed => FindResource("ProjectorControllerText_TestPatternTooltip_RasterHalfRed");
        public string ProjectorControllerText_TestPatternTooltip_RasterHalfGreen => FindResource("ProjectorControllerText_TestPatternTooltip_RasterHalfGreen");
        public string ProjectorControllerText_TestPatternTooltip_RasterHalfBlue => FindResource("ProjectorControllerText_TestPatternTooltip_RasterHalfBlue");
        public string ProjectorControllerText_TestPatternTooltip_HorizontalStairStepColor => FindResource("ProjectorControllerText_TestPatternTooltip_HorizontalStairStepColor");
        public string ProjectorControllerText_TestPatternTooltip_VerticalStairStepColor => FindResource("ProjectorControllerText_TestPatternTooltip_VerticalStairStepColor");
        public string ProjectorControllerText_TestPatternTooltip_Checker1 => FindResource("ProjectorControllerText_TestPatternTooltip_Checker1");
        public string ProjectorControllerText_TestPatternTooltip_Checker2 => FindResource("ProjectorControllerText_TestPatternTooltip_Checker2");
        public string ProjectorControllerText_TestPatternTooltip_Multi1 => FindResource("ProjectorControllerText_TestPatternTooltip_Multi1");
        public string ProjectorControllerText_TestPatternTooltip_Multi2 => FindResource("ProjectorControllerText_TestPatternTooltip_Multi2");
        public string ProjectorControllerText_TestPatternTooltip_Character => FindResource("ProjectorControllerText_TestPatternTooltip_Character");
        public string ProjectorControllerText_TestPatternTooltip_Focus => FindResource("ProjectorControllerText_TestPatternTooltip_Focus");
        public string ProjectorControllerText_TestPatternTooltip_Border => FindResource("ProjectorControllerText_TestPatternTooltip_Border");
        public string ProjectorControllerText_TestPatternTooltip_CrossHatch8 => FindResource("ProjectorControllerText_TestPatternTooltip_CrossHatch8");
        public string ProjectorControllerText_TestPatternTooltip_CrossHatch12 => FindResource("ProjectorControllerText_TestPatternTooltip_CrossHatch12");
        public string ProjectorControllerText_TestPatternTooltip_CrossHatch4 => FindResource("ProjectorControllerText_TestPatternTooltip_CrossHatch4");

        /// <summary>
        /// Set, reset, enable and disable button texts shared by the controller tabs.
        /// </summary>
        public string ProjectorControllerText_CommonText_SetButton => FindResource("ProjectorControllerText_CommonText_SetButton");
        public string ProjectorControllerText_CommonText_ResetButton => FindResource("ProjectorControllerText_CommonText_ResetButton");
        public string ProjectorControllerText_CommonText_EnableButton => FindResource("ProjectorControllerText_CommonText_EnableButton");
        public string ProjectorControllerText_CommonText_DisableButton => FindResource("ProjectorControllerText_CommonText_DisableButton");

        /// <summary>
        /// Tab name, description and group titles for the basic control tab: power, blank, input
        /// source and test pattern.
        /// </summary>
        public string ProjectorControllerText_BasicControl_TabName => FindResource("ProjectorControllerText_BasicControl_TabName");
        public string ProjectorControllerText_BasicControl_Description => FindResource("ProjectorControllerText_BasicControl_Description");
        public string ProjectorControllerText_BasicControl_PowerGroup => FindResource("ProjectorControllerText_BasicControl_PowerGroup");
        public string ProjectorControllerText_BasicControl_BlankGroup => FindResource("ProjectorControllerText_BasicControl_BlankGroup");
        public string ProjectorControllerText_BasicControl_InputSourceGroup => FindResource("ProjectorControllerText_BasicControl_InputSourceGroup");
        public string ProjectorControllerText_BasicControl_TestPatternGroup => FindResource("ProjectorControllerText_BasicControl_TestPatternGroup");

        /// <summary>
        /// Texts for the optical control tab. Continuous and step drive each have a group title,
        /// and the wide/tele and far/near labels mark the ends of zoom and focus movement.
        /// </summary>
        public string ProjectorControllerText_OpticalControl_TabName => FindResource("ProjectorControllerText_OpticalControl_TabName");
        public string ProjectorControllerText_OpticalControl_Description => FindResource("ProjectorControllerText_OpticalControl_Description");

        public string ProjectorControllerText_OpticalControl_ContinuousDriveGroup => FindResource("ProjectorControllerText_OpticalControl_ContinuousDriveGroup");
        public string ProjectorControllerText_OpticalControl_StepDriveGroup => FindResource("ProjectorControllerText_OpticalControl_StepDriveGroup");
        public string ProjectorControllerText_OpticalControl_WideLabel => FindResource("ProjectorControllerText_OpticalControl_WideLabel");
        public string ProjectorControllerText_OpticalControl_TeleLabel => FindResource("ProjectorControllerText_OpticalControl_TeleLabel");
        public string ProjectorControllerText_OpticalControl_FarLabel => FindResource("ProjectorControllerText_OpticalControl_FarLabel");
        public string ProjectorControllerText_OpticalControl_NearLabel => FindResource("ProjectorControllerText_OpticalControl_NearLabel");

        /// <summary>
        /// Group titles for lens shift, zoom, focus and marginal focus. Marginal focus has both a
        /// group key and a sub-group key.
        /// </summary>
        public string ProjectorControllerText_OpticalControl_LensShiftGroup => FindResource("ProjectorControllerText_OpticalControl_LensShiftGroup");
        public string ProjectorControllerText_OpticalControl_LensZoomGroup => FindResource("ProjectorControllerText_OpticalControl_LensZoomGroup");
        public string ProjectorControllerText_OpticalControl_FocusGroup => FindResource("ProjectorControllerText_OpticalControl_FocusGroup");
        public string ProjectorControllerText_OpticalControl_MarginalFocusGroup => FindResource("ProjectorControllerText_OpticalControl_MarginalFocusGroup");
        public string ProjectorControllerText_OpticalControl_MarginalFocusSubGroup => FindResource("ProjectorControllerText_OpticalControl_MarginalFocusSubGroup");

        /// <summary>
        /// Texts for the keystone tab: the mode selection with its two buttons, the
        /// horizontal/vertical group, and one group title for each corner in corner adjustment.
        /// </summary>
        public string ProjectorControllerText_KeystoneControl_TabName => FindResource("ProjectorControllerText_KeystoneControl_TabName");
        public string ProjectorControllerText_KeystoneControl_Description => FindResource("ProjectorControllerText_KeystoneControl_Description");
        public string ProjectorControllerText_KeystoneControl_AdjustmentModeGroup => FindResource("ProjectorControllerText_KeystoneControl_AdjustmentModeGroup");
        public string ProjectorControllerText_KeystoneControl_HorizontalVerticalButton => FindResource("ProjectorControllerText_KeystoneControl_HorizontalVerticalButton");
        public string ProjectorControllerText_KeystoneControl_CornerAdjustmentButton => FindResource("ProjectorControllerText_KeystoneControl_CornerAdjustmentButton");
        public string ProjectorControllerText_KeystoneControl_HorizontalVerticalGroup => FindResource("ProjectorControllerText_KeystoneControl_HorizontalVerticalGroup");
        public string ProjectorControllerText_KeystoneControl_CornerAdjustmentGroup => FindResource("ProjectorControllerText_KeystoneControl_CornerAdjustmentGroup");
        public string ProjectorControllerText_KeystoneControl_TopLeftGroup => FindResource("ProjectorControllerText_KeystoneControl_TopLeftGroup");
        public string ProjectorControllerText_KeystoneControl_TopRightGroup => FindResource("ProjectorControllerText_KeystoneControl_TopRightGroup");
        public string ProjectorControllerText_KeystoneControl_BottomRightGroup => FindResource("ProjectorControllerText_KeystoneControl_BottomRightGroup");
        public string ProjectorControllerText_KeystoneControl_BottomLeftGroup => FindResource("ProjectorControllerText_KeystoneControl_BottomLeftGroup");

        /// <summary>
        /// Texts for the blending tab: edge blending, blend width and start position, one direction
        /// label for each of the four edges, and the blend marker.
        /// </summary>
        public string ProjectorControllerText_Blending_TabName => FindResource("ProjectorControllerText_Blending_TabName");
        public string ProjectorControllerText_Blending_Description => FindResource("ProjectorControllerText_Blending_Description");
        public string ProjectorControllerText_Blending_EdgeBlendingGroup => FindResource("ProjectorControllerText_Blending_EdgeBlendingGroup");
        public string ProjectorControllerText_Blending_WidthAndStartPositionGroup => FindResource("ProjectorControllerText_Blending_WidthAndStartPositionGroup");
        public string ProjectorControllerText_Blending_BlendWidthLabel => FindResource("ProjectorControllerText_Blending_BlendWidthLabel");
        public string ProjectorControllerText_Blending_StartPositionLabel => FindResource("ProjectorControllerText_Blending_StartPositionLabel");
        public string ProjectorControllerText_Blending_BlendDirectionLeftLabel => FindResource("ProjectorControllerText_Blending_BlendDirectionLeftLabel");
        public string ProjectorControllerText_Blending_BlendDirectionRightLabel => FindResource("ProjectorControllerText_Blending_BlendDirectionRightLabel");
        public string ProjectorControllerText_Blending_BlendDirectionTopLabel => FindResource("ProjectorControllerText_Blending_BlendDirectionTopLabel");
        public string ProjectorControllerText_Blending_BlendDirectionBottomLabel => FindResource("ProjectorControllerText_Blending_BlendDirectionBottomLabel");
        public string ProjectorControllerText_Blending_BlendMarkerGroup => FindResource("ProjectorControllerText_Blending_BlendMarkerGroup");
        /// <summary>
        /// Group title and red, green and blue labels for colour blending adjustment.
        /// </summary>
        public string ProjectorControllerText_Blending_ColorBlendingAdjustmentGroup => FindResource("ProjectorControllerText_Blending_ColorBlendingAdjustmentGroup");
        public string ProjectorControllerText_Blending_BlendColorRedLabel => FindResource("ProjectorControllerText_Blending_BlendColorRedLabel");
        public string ProjectorControllerText_Blending_BlendColorGreenLabel => FindResource("ProjectorControllerText_Blending_BlendColorGreenLabel");
        public string ProjectorControllerText_Blending_BlendColorBlueLabel => FindResource("ProjectorControllerText_Blending_BlendColorBlueLabel");

        /// <summary>
        /// Texts for the colour setting tab: image mode, sharpness and screen colour. Screen colour
        /// has three option buttons and red, green and blue gain labels.
        /// </summary>
        public string ProjectorControllerText_ColorSetting_TabName => FindResource("ProjectorControllerText_ColorSetting_TabName");
        public string ProjectorControllerText_ColorSetting_Description => FindResource("ProjectorControllerText_ColorSetting_Description");
        public string ProjectorControllerText_ColorSetting_ImageModeGroup => FindResource("ProjectorControllerText_ColorSetting_ImageModeGroup");
        public string ProjectorControllerText_ColorSetting_SharpnessGroup => FindResource("ProjectorControllerText_ColorSetting_SharpnessGroup");
        public string ProjectorControllerText_ColorSetting_ScreenColorGroup => FindResource("ProjectorControllerText_ColorSetting_ScreenColorGroup");
        public string ProjectorControllerText_ColorSetting_StandardButton => FindResource("ProjectorControllerText_ColorSetting_StandardButton");
        public string ProjectorControllerText_ColorSetting_GreenboardButton => FindResource("ProjectorControllerText_ColorSetting_GreenboardButton");
        public string ProjectorControllerText_ColorSetting_AdjustButton => FindResource("ProjectorControllerText_ColorSetting_AdjustButton");
        public string ProjectorControllerText_ColorSetting_ScreenColorRedLabel => FindResource("ProjectorControllerText_ColorSetting_ScreenColorRedLabel");
        public string ProjectorControllerText_ColorSetting_ScreenColorGreenLabel => FindResource("ProjectorControllerText_ColorSetting_ScreenColorGreenLabel");
        public string ProjectorControllerText_ColorSetting_ScreenColorBlueLabel => FindResource("ProjectorControllerText_ColorSetting_ScreenColorBlueLabel");
        #endregion

        #region エラーメッセージ
        /// <summary>
        /// Notes and error messages for the application, camera, projector, algorithm, file and
        /// exposure conditions. Returned text is used as is. When no Application exists each
        /// returns null, so error handling that depends on these strings gets null in that case.
        /// </summary>
        public string ApplicationMessage_AutoAlignmentExecuteNotes => FindResource("ApplicationMessage_AutoAlignmentExecuteNotes");
        public string ApplicationErrorMessage_UnexpectedExceptionOccurredMessage => FindResource("ApplicationErrorMessage_UnexpectedExceptionOccurredMessage");
        public string CameraMessage_CameraSettingErrorMessage => FindResource("CameraMessage_CameraSettingErrorMessage");
        public string CameraMessage_ShootingErrorMessage => FindResource("CameraMessage_ShootingErrorMessage");
        public string CameraMessage_LiveViewErrorMessage => FindResource("CameraMessage_LiveViewErrorMessage");
        public string ProjectorMessage_ProjectorIsStandbyModeWarnMessage => FindResource("ProjectorMessage_ProjectorIsStandbyModeWarnMessage");
        public string ProjectorMessage_NotSupportWebApiWarnMessage => FindResource("ProjectorMessage_NotSupportWebApiWarnMessage");
        public string ProjectorMessage_CommunicationErrorMessage => FindResource("ProjectorMessage_CommunicationErrorMessage");
        public string ProjectorMessage_UnsupportedOperation => FindResource("ProjectorMessage_UnsupportedOperation");
        /// <summary>
        /// Messages for failed adjustment steps. Which step failed is determined outside this
        /// class; these only supply the wording.
        /// </summary>
        public string AlgorithmErrorMessage_AdjustmentFailureErrorMessage => FindResource("AlgorithmErrorMessage_AdjustmentFailureErrorMessage");
        public string AlgorithmErrorMessage_Stack4CornerDefaultPositionErrorMessage => FindResource("AlgorithmErrorMessage_Stack4CornerDefaultPositionErrorMessage");
        public string AlgorithmErrorMessage_FourCornerAdjustErrorMessage => FindResource("AlgorithmErrorMessage_FourCornerAdjustErrorMessage");
        public string AlgorithmErrorMessage_ReferenceAdjustErrorMessage => FindResource("AlgorithmErrorMessage_ReferenceAdjustErrorMessage");
        /// <summary>
        /// Messages for file operations: wrong extension, denied access, a different projector
        /// configuration and a projector that is not found.
        /// </summary>
        public string FileErrorMessage_InvalidExtension => FindResource("FileErrorMessage_InvalidExtension");
        public string FileErrorMessage_UnauthorizedAccess => FindResource("FileErrorMessage_UnauthorizedAccess");
        public string FileErrorMessage_DifferenceProjectorConfiguration => FindResource("FileErrorMessage_DifferenceProjectorConfiguration");
        public string FileErrorMessage_NotFoundProjector => FindResource("FileErrorMessage_NotFoundProjector");
        /// <summary>
        /// Exposure messages in two sets: under-exposure with its suggested causes, and
        /// over-exposure with its suggested remedy. The caller chooses which ones to show.
        /// </summary>
        public string ExposureErrorMessage1_ExposureUnder => FindResource("ExposureErrorMessage1_ExposureUnder");
        public string ExposureErrorMessage1_RemoveNDFilter => FindResource("ExposureErrorMessage1_RemoveNDFilter");
        public string ExposureErrorMessage1_StrongAmbientLignt => FindResource("ExposureErrorMessage1_StrongAmbientLignt");
        public string ExposureErrorMessage2_ExposureOver => FindResource("ExposureErrorMessage2_ExposureOver");
        public string ExposureErrorMessage2_AttachNDFilter => FindResource("ExposureErrorMessage2_AttachNDFilter");
        #endregion

        #region
        /// <summary>
        /// Labels for the save and load sections of the parameter page.
        /// </summary>
        public string ParameterSavePage_FileSaveLabel => FindResource("ParameterSavePage_FileSaveLabel");
        public string ParameterSavePage_FileLoadLabel => FindResource("ParameterSavePage_FileLoadLabel");

        /// <summary>
        /// Texts for the projector adjustment file list: search, select all and deselect all, name,
        /// address and comment columns, and the save button.
        /// </summary>
        public string ProjectorAdjustFile_SummaryLabel => FindResource("ProjectorAdjustFile_SummaryLabel");
        public string ProjectorAdjustFile_SearchButton => FindResource("ProjectorAdjustFile_SearchButton");
        public string ProjectorAdjustFile_SelectAllButton => FindResource("ProjectorAdjustFile_SelectAllButton");
        public string ProjectorAdjustFile_DeselectAllButton => FindResource("ProjectorAdjustFile_DeselectAllButton");
        public string ProjectorAdjustFile_ProjectorNameColumn => FindResource("ProjectorAdjustFile_ProjectorNameColumn");
        public string ProjectorAdjustFile_ProjectorAddressColumn => FindResource("ProjectorAdjustFile_ProjectorAddressColumn");
        public string ProjectorAdjustFile_ProjectorCommentColumn => FindResource("ProjectorAdjustFile_ProjectorCommentColumn");
        public string ProjectorAdjustFile_SaveFileButton => FindResource("ProjectorAdjustFile_SaveFileButton");


        /// <summary>
        /// Descriptions and result messages for saving and loading parameters. The success and
        /// failure texts are separate keys, so the caller chooses one after the operation finishes.
        /// </summary>
        public string ParameterSavePage_FileSaveDescription => FindResource("ParameterSavePage_FileSaveDescription");
        public string ParameterSavePage_FileLoadDescription => FindResource("ParameterSavePage_FileLoadDescription");
        public string ParameterSavePage_FileLoadSuccessMessage => FindResource("ParameterSavePage_FileLoadSuccessMessage");
        public string ParameterSavePage_FileSaveSuccess => FindResource("ParameterSavePage_FileSaveSuccess");
        public string ParameterSavePage_FileSaveSuccessFailed => FindResource("ParameterSavePage_FileSaveSuccessFailed");
        public string ParameterSavePage_FileSaveSuccessMessage => FindResource("ParameterSavePage_FileSaveSuccessMessage");
        #endregion


        #region 調整ファイル読み込みページ
        /// <summary>
        /// Texts for the page that opens a tweak file. Its description labels, detail columns and
        /// open and tweak buttons use keys separate from the similar texts on the colour tweak
        /// page.
        /// </summary>
        public string TweakFileOpenPage_ProjectorListDescriptionLabel => FindResource("TweakFileOpenPage_ProjectorListDescriptionLabel");
        public string TweakFileOpenPage_OpenDescriptionLabel => FindResource("TweakFileOpenPage_OpenDescriptionLabel");
        public string TweakFileOpenPage_TweakButtonDescriptionLabel => FindResource("TweakFileOpenPage_TweakButtonDescriptionLabel");
        public string TweakFileOpenPage_ProductName=>FindResource("TweakFileOpenPage_ProductName");
        public string TweakFileOpenPage_SerialNumber => FindResource("TweakFileOpenPage_SerialNumber");
        public string TweakFileOpenPage_OpenButton => FindResource("TweakFileOpenPage_OpenButton");
        public string TweakFileOpenPage_TweakButton => FindResource("TweakFileOpenPage_TweakButton");
        #endregion

        #region メッセージ
        /// <summary>
        /// Completion messages for the measurement and colour matching steps. They are read the
        /// same way as every other property, so they follow the language active at the moment they
        /// are shown.
        /// </summary>
        public string ColorDetectPage_MeasurementFinished => FindResource("ColorDetectPage_MeasurementFinished");
        public string ColorMatchingPage_ColorMatchingFinished=> FindResource("ColorMatchingPage_ColorMatchingFinished");
        #endregion
    }
}
