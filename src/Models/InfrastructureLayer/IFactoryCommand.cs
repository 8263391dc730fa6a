using System;
using System.Net;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// FCMDインタフェースからAPIを実装
    /// </summary>
    public interface IFactoryCommand
    {
        /// <summary>
        /// BML送信先のIPIPAddressの設定
        /// </summary>
        /// <param name="ipaddress">IPAddress</param>
        void SetProjectorIPAddress(IPAddress ipaddress);

        #region Commands
        /// <summary>
        /// 一次的に使用出来る認証コードの実装 (0x00020204)
        /// </summary>
        /// <returns> 認証コード(0～65535)</returns>
        FactoryCommandResponse<UInt16?> SendGenerateOneTimePasscode();

        /// <summary>
        /// Webから書き込みの状態を取得 (0x00010308)
        /// </summary>
        /// <returns> OFF=0,ON=1</returns>
        FactoryCommandResponse<bool?> SendGetWebFlashState();

        /// <summary>
        /// Webから書き込みの状態を設定 (0x00030308)
        /// </summary>
        /// <param name="passcode"> 送信するパスコード</param>
        /// <param name="state"> OFF=0,ON=1</param>
        /// <returns>
        /// ファクトリーコマンドの応答
        /// 状態に応じて、以下の応答が返ります。
        /// 0x000000000 ： 正常に完了した
        /// 0x000000005 ： ビジー
        /// 0x000000009 ： 指定した機能ブロックの設定を変更できない状態
        /// 0x000000008 ： スコープ設定がOFF、又はBMLがサポートしていない
        /// </returns>
        FactoryCommandResponseCode SendSetWebFlashState(UInt16 passcode, bool state);

        /// <summary>
        /// Webからの書き込みの状態を取得(0x00010309)
        /// </summary>
        /// <returns> OFF=0,ON=1</returns>
        FactoryCommandResponse<bool?> SendGetWebImageCaptureState();

        /// <summary>
        /// Webからの書き込みの状態を設定(0x00030309)
        /// </summary>
        /// <param name="passcode"> パスコードは送信する</param>
        /// <param name="state"> OFF=0,ON=1</param>
        /// <returns> FactoryCommandResponseComandChecks</returns>
        FactoryCommandResponseCode SendSetWebImageCaptureState(UInt16 passcode, bool state);

        /// <summary>
        /// (0x00010306)
        /// </summary>
        /// <returns> OFF=0,ON=1</returns>
        FactoryCommandResponse<bool?> SendGetWebLogViewerState();

        /// <summary>
        /// (0x00030306)
        /// </summary>
        /// <param name="passcode">送信するパスコード</param>
        /// <param name='state'> OFF=0,ON=1</param>
        /// <returns>FactoryCommandResponseComandChecks</returns>
        FactoryCommandResponseCode SendSetWebLogViewerState(UInt16 passcode, bool state);

        /// <summary>
        /// ファームウェアによる内部パターンの表示の状態を取得 (0x00010303)
        /// </summary>
        /// <returns>OFF=0,ON=1</returns>
        FactoryCommandResponse<bool?> SendGetWebTestPatternState();

        /// <summary>
        /// ファームウェアによる内部パターンの表示の状態を設定 (0x00030303)
        /// </summary>
        /// <param name="passcode"> 送信するパスコード</param>
        /// <param name="state"> OFF=0,ON=1</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetWebTestPatternState(UInt16 passcode, bool state);

        /// <summary>
        /// RGBで指定した単色を投影するように設定(0x00030704)
        /// </summary>
        /// <param name="r">レッド(0～4095)</param>
        /// <param name="g">グリーン(0～4095)</param>
        /// <param name="b">ブルー(0～4095)</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetRasterColor(UInt16 r, UInt16 g, UInt16 b);

        /// <summary>
        /// ラスタビットを正常表示画像に合成する様に設定(0x00030706)
        /// </summary>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetRasterBlockOff();

        /// <summary>
        /// 指定した入力のブロックへのラスタ合成設定(0x00030707)
        /// </summary>
        /// <param name="block">入力ブロック</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetRasterBlockOn(InputBlock block);

        /// <summary>
        /// 機能ブロックをON/OFF (0x00030305)
        /// </summary>
        /// <param name="block">機能ブロック</param>
        /// <param name="onoff">ブロックのON/OFF</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetEnableFunctionBlock(FunctionBlock block, bool onoff);

        /// <summary>
        /// ラスタ周波数を取得 (0x00010705)
        /// </summary>
        /// <returns></returns>
        FactoryCommandResponse<RasterFrequency?> SendGetRasterFrequency();

        /// <summary>
        /// ラスタ周波数を設定 (0x00030705)
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetRasterFrequency(RasterFrequency frequency);

        /// <summary>
        /// 入力表示モードを設定(0x00030DA3)
        /// </summary>
        /// <param name="Mode">ImageModeValues</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetImageMode(ImageMode Mode);

        /// <summary>
        /// 色補正調整ゲインの取得 (0x00010616)
        /// </summary>
        /// <param name="target">取得対象</param>
        /// <returns></returns>
        /// <remarks></remarks>
        FactoryCommandResponse<ScreenColorAdjustGain> SendGetScreenColorGain(TargetScreenGain target);

        /// <summary>
        /// 色補正調整ゲインの設定 (0x00030616)
        /// </summary>
        /// <param name="gain"></param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSetScreenColorGain(ScreenColorAdjustGain gain);

        /// <summary>
        /// 補正後データをT1～T15の番地に保存 (0x00030E54)
        /// </summary>
        /// <param name="gain"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSaveScreenColorGain(ScreenColorAdjustGain gain, int tableId);

        /// <summary>
        /// 3次元LUTの取得 (0x00010601)
        /// </summary>
        /// <param name="targetBlock">対象の3次元LUT</param>
        /// <returns>12bit x 3 x LUTs</returns>
        FactoryCommandResponse<byte[]> SendGet3dLut(FunctionBlock targetBlock);

        /// <summary>
        /// 3次元LUTの設定 (0x00030601 )
        /// </summary>
        /// <param name="targetBlock"></param>
        /// <param name="lut">12bit x 3 x LUTs</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSet3dLut(FunctionBlock targetBlock, byte[] lut);

        /// <summary>
        /// 登録済みの LUT テーブル番号 T1～T15を読み込み (0x00030602)
        /// </summary>
        /// <param name="targetBlock"></param>
        /// <param name="tableNo">指定LUTテーブル番号(1～15)</param>
        /// <returns></returns>
        FactoryCommandResponse<byte[]> SendLoad3dLut(FunctionBlock targetBlock, int tableNo);

        /// <summary>
        /// 調整・補正後の LUT 値を、指定したLUTテーブルに保存 (0x00030603 )
        /// </summary>
        /// <param name="targetBlock"></param>
        /// <param name="targetId"></param>
        /// <param name="lut">12bit x 3 x LUTs</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSave3dLut(FunctionBlock targetBlock, int targetId, byte[] lut);

        /// <summary>
        /// 指定したテーブルからバインディング情報を読み出します。(0x00010DA0)
        /// </summary>
        /// <param name="targetBlock"></param>
        /// <param name="bindingInfo">テーブル番号</param>
        /// <returns>バインディング情報</returns>
        FactoryCommandResponse<int?> SendLoadBindingInfo(FunctionBlock targetBlock, int bindingInfo);

        /// <summary>
        /// 簡易カラー補正中のエリア設定を取得 (0x00010E52)
        /// </summary>
        /// <returns></returns>
        FactoryCommandResponse<int?> SendGetScreenColorGainBindingInfo();

        /// <summary>
        /// 補正データに紐づくバインディング情報値設定 (0x00030DA0)
        /// テーブルはフレームシーケンシャル，投影エリアで使用している．
        /// </summary>
        /// <param name="targetBlock"></param>
        /// <param name="tableNo"></param>
        /// <param name="bindingInfo">バインディング情報値</param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSaveBindingInfo(FunctionBlock targetBlock, int tableNo, int bindingInfo);

        /// <summary>
        /// 補正データに紐づくバインディング情報値設定 (0x00030E53)
        /// 簡易カラー補正には，投影エリアの値を使用．
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="bindingInfo"></param>
        /// <returns></returns>
        FactoryCommandResponseCode SendSaveScreenColorGainBindingInfo(int tableNo, int bindingInfo);
        #endregion
    }
}
