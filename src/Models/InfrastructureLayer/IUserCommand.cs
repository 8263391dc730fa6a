using System.Net;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// UCMDで使用する命令群
    /// </summary>
    public interface IUserCommand
    {
        /// <summary>
        /// BML送信先のIPIPAddressの設定
        /// </summary>
        /// <param name="ipaddress">IPService.SendGetDescFileAddress</param>
        void SetProjectorIPAddress(IPAddress ipaddress);

        /// <summary>
        /// 四隅補正の状態を取得 (0x00050402)
        /// </summary>
        /// <returns>四隅補正モード</returns>
        UserCommandResponse<FourCornerKeystone> SendGetFourCornerKeystoneCommand();

        /// <summary>
        /// 四隅補正モードを設定 (0x00150402)
        /// </summary>
        /// <param name="keystone">キーストンモード および 設定値</param>
        /// <returns></returns>
        UserCommandResponseCode SendSetFourCornerKeystoneCommand(FourCornerKeystone keystone);

        /// <summary>
        /// ブランキング状態を取得 (0x00050C06)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<bool?> SendGetBlankCommand();

        /// <summary>
        /// ブランキング設定を取得(0x00150C06)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetBlankCommand(bool onoff);

        /// <summary>
        /// エッジブレンド機能のモード状態を取得 (0x00050C6F)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<bool?> SendGetEdgeBlendingEnabledCommand();

        /// <summary>
        /// エッジブレンド機能のモード状態設定 (0x00150C6F)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingEnabledCommand(bool onoff);

        /// <summary>
        /// エッジエリアの外側の色補正 on/off (0x00050C82)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<bool?> SendGetEdgeBlendingColorAdjustEnabledCommand();

        /// <summary>
        /// エッジエリアの外側の色補正 on/off (0x00150C82)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingColorAdjustmentEnabledCommand(bool onoff);

        /// <summary>
        /// エッジエリアの外側の色補正 B取得 (0x00050C83)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustBlueCommand();

        /// <summary>
        /// エッジエリアの外側の色補正 B設定 (0x00150C83)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingColorAdjustBlueCommand(int value);

        /// <summary>
        /// エッジエリアの外側の色補正 G取得 (0x00050C84)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustGreenCommand();

        /// <summary>
        /// エッジエリアの外側の色補正 G設定 (0x00150C84)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingColorAdjustGreenCommand(int value);

        /// <summary>
        /// エッジエリアの外側の色補正 R取得 (0x00050C85)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustRedCommand();

        /// <summary>
        /// エッジエリアの外側の色補正 R設定 (0x00150C85)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingColorAdjustRedCommand(int value);

        /// <summary>
        /// エッジエリアの外側の色補正 白取得
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustWhiteCommand();

        /// <summary>
        /// エッジエリアの外側の色補正 白設定 (0x00150C86)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingColorAdjustWhiteCommand(int value);

        /// <summary>
        /// エッジ開始 (下) 取得 (0x00050C77)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingBottomStartPositionCommand();

        /// <summary>
        /// エッジ開始 (下) 設定 (0x00150C77)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingBottomStartPositionCommand(int value);

        /// <summary>
        /// エッジ幅 (下) 取得 (0x00050C73)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingBottomWidthCommand();

        /// <summary>
        /// エッジ幅 (下) 設定 (0x00150C73)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingBottomWidthCommand(int value);

        /// <summary>
        /// エッジ開始 (左) 取得 (0x00050C74)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingLeftStartPositionCommand();

        /// <summary>
        /// エッジ開始 (左) 設定 (0x00150C74)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingLeftStartPositionCommand(int value);

        /// <summary>
        /// エッジ幅 (左) 取得 (0x00050C70)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingLeftWidthCommand();

        /// <summary>
        /// エッジ幅 (左) 設定 (0x00150C70)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingLeftWidthCommand(int value);

        /// <summary>
        /// エッジブレンドのマーカー投影を取得 (0x00050C80)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<bool?> SendGetEdgeBlendingMarkerEnabledCommand();

        /// <summary>
        /// エッジマーカー on/off (0x00150C80)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingMarkerShowCommand(bool onoff);

        /// <summary>
        /// エッジ開始 (右)取得 (0x00050C75)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingRightStartPositionCommand();

        /// <summary>
        /// エッジ開始 (右) 設定 (0x00150C75)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingRightStartPositionCommand(int value);

        /// <summary>
        /// エッジ開始 (右) 取得 (0x00050C71)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingRightWidthCommand();

        /// <summary>
        /// エッジ開始 (右) 設定 (0x00150C71)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingRightWidthCommand(int value);

        /// <summary>
        /// エッジブレンド機能をリセット (0x00150C87)
        /// </summary>
        /// <returns></returns>
        UserCommandResponseCode SendResetEdgeBlendingCommand();

        /// <summary>
        /// エッジ開始 (上) の値を取得 (0x00050C76)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingTopStartPositionCommand();

        /// <summary>
        /// エッジ開始 (上) の値を設定 (0x00150C76)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingTopStartPositionCommand(int value);

        /// <summary>
        /// エッジ幅 (上) の値を取得(0x00050C72)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetEdgeBlendingTopWidthCommand();

        /// <summary>
        /// エッジ幅 (上) の値を設定(0x00150C72)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetEdgeBlendingTopWidthCommand(int value);

        /// <summary>
        /// FCMDポートを開放 (0x0015022E)
        /// </summary>
        /// <returns></returns>
        UserCommandResponseCode SendSetFcmdPortOpenCommand();

        /// <summary>
        /// FCMDポートを閉じる (0x0015022F)
        /// </summary>
        /// <returns></returns>
        UserCommandResponseCode SendSetFcmdPortCloseCommand();

        /// <summary>
        /// ファォーカス連続調整 (0x00150320)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetFocusContinuousDriveCommand(FocusDriveMode mode);

        /// <summary>
        /// 映像のフリーズ状態を取得 (0x00050B21)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<bool?> SendGetFreezeCommand();

        /// <summary>
        /// 映像のフリーズ状態を取得 (0x00150B21)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetFreezeCommand(bool onoff);

        /// <summary>
        /// ファーカス調整ステップ(0x00150323)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetFocusStepDriveCommand(FocusDriveMode mode);

        /// <summary>
        /// 水平方向のキーストン補正値を取得 (0x00050406)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetHorizontalKeystoneCommand();

        /// <summary>
        /// 水平方向のキーストン補正値を設定 (0x00150406)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetHorizontalKeystoneCommand(int value);

        /// <summary>
        /// 動的コントラスト調整モードを取得
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<DynamicContrastMode?> SendGetDynamicContrastModeCommand();

        /// <summary>
        /// 動的コントラスト調整モードを設定
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetDynamicContrastModeCommand(DynamicContrastMode mode);

        /// <summary>
        /// 入力表示映像モードを取得(BML推奨コマンド) (0x00050B6E)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<ImageMode?> SendGetImageModeCommand();

        /// <summary>
        /// 入力表示映像モードを設定(BML推奨コマンド) (0x00150B6E)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetImageModeCommand(ImageMode mode);

        /// <summary>
        /// 入力信号を取得
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<InputSourceMode?> SendGetInputSourceCommand();

        /// <summary>
        /// 入力源モードを設定(0x00150B00）
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetInputSourceCommand(InputSourceMode mode);

        /// <summary>
        /// キーストン方式を取得(0x00050404)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<KeystoneMode?> SendGetKeystoneModeCommand();

        /// <summary>
        /// キーストン方式を設定(0x00150404)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetKeystoneModeCommand(KeystoneMode mode);

        /// <summary>
        /// 投影画像自動補正機能の状態を取得(0x00050DE5)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<bool?> SendGetPdcCommand();

        /// <summary>
        /// 投影画像自動補正機能を設定(0x00150DE5)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetPdcCommand(bool onoff);

        /// <summary>
        /// 投影画像自動補正機能の状態を取得(0x00050DE7)
        /// </summary>
        /// <param name="px">指定番号</param>
        /// <param name="py">指定番号</param>
        /// <returns></returns>
        UserCommandResponse<PdcaPoint> SendGetPdcaCommand(int px, int py);

        /// <summary>
        /// 投影画像自動補正機能の設定を行う(0x00150DE7)
        /// </summary>
        /// <param name="px">指定番号</param>
        /// <param name="py">指定番号</param>
        /// <param name="ah">座標(Ax,Ay)</param>
        /// <param name="av">座標(Ax,Ay)</param>
        /// <returns></returns>
        UserCommandResponseCode SendSetPdcaCommand(int px, int py, int ah, int av);

        /// <summary>
        /// 投影画像自動補正機能のデータを初期化する(0x00150DE9)
        /// </summary>
        /// <returns></returns>
        UserCommandResponseCode SendSetPdcrstCommand();

        /// <summary>
        /// ISPのISP/マージナルフォーカス調整 (0x00150335)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetMarginalFocusContinuousDriveCommand(MarginalFocusDriveMode mode);

        /// <summary>
        /// ISPのISP/マージナルフォーカスを使用状態を取得(0x00050C93)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<bool?> SendGetMarginalFocusEnabledCommand();

        /// <summary>
        /// ISPのISP/マージナルフォーカスを使用状態設定(0x00150C93)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetMarginalFocusEnabledCommand(bool onoff);

        /// <summary>
        /// ISP/マージナルフォーカスをリセットを行う(0x00150C94)
        /// </summary>
        /// <returns></returns>
        UserCommandResponseCode SendResetMarginalFocusCommand();

        /// <summary>
        /// 投影機コメントを取得(0x00050374)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<string> SendGetProjectorCommentCommand();

        /// <summary>
        /// 投影機のプロジェクタ名を取得(0x00050371)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<string> SendGetProjectorNameCommand();

        /// <summary>
        /// 製品コードを取得(0x00050373)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<string> SendGetProductCodeCommand();

        /// <summary>
        /// ROMのバージョンを取得(0x0005037C)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<string> SendGetRomVersionCommand();

        /// <summary>
        /// 電源状態を取得(0x00050302)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<PowerStatus?> SendGetPowerCommand();

        /// <summary>
        /// 電源状態を設定(0x00150302)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetPowerCommand(bool onoff);

        /// <summary>
        /// シリアルナンバーを取得(0x00050372)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<string> SendGetSerialNumberCommand();

        /// <summary>
        /// シフト連続調整(0x00150330)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetShiftContinuousDriveCommand(ShiftDriveMode mode);

        /// <summary>
        /// シャープネスを取得(0x00050B25)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetSharpnessCommand();

        /// <summary>
        /// シャープネスを設定(0x00150B25)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetSharpnessCommand(int value);

        /// <summary>
        /// シフトステップ調整(0x00150333)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetShiftStepDriveCommand(ShiftDriveMode mode);

        /// <summary>
        /// テストパターンを取得
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<TestPatternMode?> SendGetTestPatternCommand();

        /// <summary>
        /// テストパターンを設定(0x00150300)
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="wait"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetTestPatternCommand(TestPatternMode mode, bool wait);

        /// <summary>
        /// 垂直方向のキーストン補正値を取得(0x00050404)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<int?> SendGetVerticalKeystoneCommand();

        /// <summary>
        /// 垂直方向のキーストン補正値を設定(0x00150404)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetVerticalKeystoneCommand(int value);

        /// <summary>
        /// 簡易パネルカラーコレクタモードを取得(0x00050351)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<ScreenColorAdjustMode?> SendGetScreenColorAdjustModeCommand();

        /// <summary>
        /// 簡易パネルカラーコレクタモードを設定(0x00150351)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetScreenColorAdjustModeCommand(ScreenColorAdjustMode mode);

        /// <summary>
        /// 簡易パネルカラーコレクタの補正値を取得(0x00050352)
        /// </summary>
        /// <returns></returns>
        UserCommandResponse<ScreenColorAdjustGain> SendGetScreenColorAdjustGainCommand();

        /// <summary>
        /// 簡易パネルカラーコレクタの補正値を設定(0x00150352)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetScreenColorAdjustGainCommand(ScreenColorAdjustGain value);

        /// <summary>
        /// ズームレンズの連続調整 (0x00150325)
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetZoomContinuousDriveCommand(ZoomDriveMode mode);

        /// <summary>
        /// ズームレンズのステップ調整
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetZoomStepDriveCommand(ZoomDriveMode mode);

        /// <summary>
        /// 複数台で投影機の画像めぐり合わせを行うモードの相対外使用状態を設定(0x00152109)
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        UserCommandResponseCode SendSetMultiModeEnabledCommand(bool onoff);
    }
}
