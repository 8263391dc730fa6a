using System;

using EdsdkLib;

using static EdsdkLib.Edsdk;


namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// IEdsdkWrapperインターフェイスの実装(Canon EDSDKライブラリのラッパクラス)
    /// </summary>
    internal class EdsdkWrapper : IEdsdkWrapper
    {
        /// <summary>
        /// EDSDK を初期化します
        /// </summary>
        /// <remarks>
        /// EDSDK の他の API を使う前に、最初に呼び出す必要があります。
        /// </remarks>
        /// <returns>処理結果コード</returns>
        public EdsError EdsInitializeSdk() => NativeMethods.EdsInitializeSdk();

        /// <summary>
        /// EDSDK を終了します
        /// </summary>
        /// <remarks>
        /// EDSDK の使用を終了する場合に呼び出します。
        /// </remarks>
        /// <returns>処理結果コード</returns>
        public EdsError EdsTerminateSdk() => NativeMethods.EdsTerminateSdk();

        /// <summary>
        /// 参照カウンタを増加します
        /// </summary>
        /// <remarks>
        /// EDSDK で取得した EdsBaseRef ファミリのオブジェクトの参照カウンタを
        /// 増加させます。
        /// EdsBaseRef ファミリは明示的に参照カウンタを増加させることが出来ます。
        /// 開発者はカウンタの値を 0 にすることで、明確にオブジェクトを破棄できます。
        /// 不要となったオブジェクトは、 EdsRelease 関数で参照カウンタを減らすことで
        /// オブジェクトの破棄が可能です。
        /// サポートされるデータタイプ: EdsCameraListRef、EdsDirectoryItemRef、
        /// EdsStreamRef、EdsEvfImageRef
        /// </remarks>
        /// <param name="inRef">参照カウンタを増加する参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsRetain(IntPtr inRef) => NativeMethods.EdsRetain(inRef);

        /// <summary>
        /// 参照カウンタを減少します
        /// </summary>
        /// <remarks>
        /// EDSDK で取得した EdsBaseRef ファミリのオブジェクトの参照カウンタを
        /// 減少させます。
        /// EdsBaseRef ファミリは明示的に参照カウンタを増加させることが出来ます。
        /// 開発者はカウンタの値を 0 にすることで、明確にオブジェクトを破棄できます。
        /// 不要となったオブジェクトは、 EdsRelease 関数で参照カウンタを減らすことで
        /// オブジェクトの破棄が可能です。
        /// サポートされるデータタイプ: EdsCameraListRef、EdsDirectoryItemRef、
        /// EdsStreamRef、EdsEvfImageRef
        /// </remarks>
        /// <param name="inRef">参照カウンタを減少する参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsRelease(IntPtr inRef) => NativeMethods.EdsRelease(inRef);

        /// <summary>
        /// オブジェクトのサブ要素数を取得します
        /// </summary>
        /// <remarks>
        /// サポートされるデータタイプ：EdsCameraListRef, EdsDirectoryItemRef
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="outCount">サブ要素数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetChildCount(IntPtr inRef, out Int32 outCount) =>
            NativeMethods.EdsGetChildCount(inRef, out outCount);
        
        /// <summary>
        /// サブ要素に含まれるオブジェクトの参照を取得します
        /// </summary>
        /// <remarks>
        /// サポートされるデータタイプ：EdsCameraListRef, EdsDirectoryItemRef
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="inIndex">取得したいサブ要素のインデックス(0から起算)</param>
        /// <param name="outRef">インデックスで指定されたサブ要素に含まれるオブジェクトの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetChildAtIndex(IntPtr inRef, Int32 inIndex, out IntPtr outRef) =>
            NativeMethods.EdsGetChildAtIndex(inRef, inIndex, out outRef);

        /// <summary>
        /// 親オブジェクトを取得します
        /// </summary>
        /// <remarks>
        /// サポートされるデータタイプ：EdsCameraRef, EdsDirectoryItemRef
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="outParentRef">親オブジェクトの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetParent(IntPtr inRef, out IntPtr outParentRef) =>
            NativeMethods.EdsGetParent(inRef, out outParentRef);

        /// <summary>
        /// プロパティ情報のサイズとタイプを取得します
        /// </summary>
        /// <remarks>
        /// プロパティ情報のデータサイズとタイプを取得します
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="inPropertyId">プロパティID</param>
        /// <param name="inParam">増設プロパティ</param>
        /// <param name="outDataType">プロパティデータのタイプを受け取る変数</param>
        /// <param name="outSize">プロパティデータのサイズを受け取る変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPropertySize(IntPtr inRef, PropId inPropertyId, Int32 inParam,
            out DataType outDataType, out Int32 outSize) =>
            NativeMethods.EdsGetPropertySize(inRef, inPropertyId, inParam, out outDataType, out outSize);

        /// <summary>
        /// プロパティ情報の値、指定メモリへプロパティ値を取得します
        /// </summary>
        /// <remarks>
        /// プロパティ情報の値を、指定したメモリへ取得します。
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="inPropertyId">プロパティID</param>
        /// <param name="inParam">増設プロパティ</param>
        /// <param name="inPropertySize">使用するバッファのサイズ</param>
        /// <param name="outPropertyData">取得したプロパティデータを受け取るための変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, Int32 inParam, Int32 inPropertySize,
            IntPtr outPropertyData) =>
            NativeMethods.EdsGetPropertyData(inRef, inPropertyId, inParam, inPropertySize, outPropertyData);

        /// <summary>
        /// プロパティ情報の値、UInt32 型へプロパティ値を取得します
        /// </summary>
        /// <remarks>
        /// プロパティ情報の値を、UInt32 型へ取得します
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="inPropertyId">プロパティID</param>
        /// <param name="inParam">増設プロパティ</param>
        /// <param name="outPropertyData">取得したプロパティデータを受け取るための変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, Int32 inParam, out UInt32 outPropertyData) =>
            NativeMethods.EdsGetPropertyData(inRef, inPropertyId, inParam, out outPropertyData);

        /// <summary>
        /// プロパティ情報の値、EdsTime 型へプロパティ値を取得します
        /// </summary>
        /// <remarks>
        /// プロパティ情報の値を、EdsTime 型へ取得します
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="inPropertyId">プロパティID</param>
        /// <param name="inParam">増設プロパティ</param>
        /// <param name="outPropertyData">取得したプロパティデータを受け取るための変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, Int32 inParam, out EdsTime outPropertyData) =>
            NativeMethods.EdsGetPropertyData(inRef, inPropertyId, inParam, out outPropertyData);

        /// <summary>
        /// プロパティ情報の値、String 型へプロパティ値を取得します
        /// </summary>
        /// <remarks>
        /// プロパティ情報の値を、String 型へ取得します。
        /// プロパティデータタイプが kEdsDataType_String の時に使用できます。
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="inPropertyId">プロパティID</param>
        /// <param name="inParam">増設プロパティ</param>
        /// <param name="outPropertyData">取得したプロパティデータを受け取るための変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, Int32 inParam, out string outPropertyData) =>
            NativeMethods.EdsGetPropertyData(inRef, inPropertyId, inParam, out outPropertyData);

        /// <summary>
        /// プロパティ情報の値、参照のプロパティ値を設定します
        /// </summary>
        /// <remarks>
        /// プロパティ情報の値を、指定されたオブジェクトへ設定します。
        /// </remarks>
        /// <param name="inRef">設定するオブジェクトの参照</param>
        /// <param name="inPropertyId">プロパティID</param>
        /// <param name="inParam">増設プロパティ</param>
        /// <param name="inPropertySize">プロパティデータサイズ</param>
        /// <param name="inPropertyData">設定するプロパティデータ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetPropertyData(IntPtr inRef, PropId inPropertyId, Int32 inParam, Int32 inPropertySize,
            object inPropertyData) =>
            NativeMethods.EdsSetPropertyData(inRef, inPropertyId, inParam, inPropertySize, inPropertyData);

        /// <summary>
        /// 指定のプロパティでアプリケーションから設定や取得が行えるプロパティを調べることが出来ます
        /// </summary>
        /// <remarks>
        /// setPropertyData で指定したプロパティ IDで、引数inPropertyで指定した値はサポート
        /// しています。ファームウェアで定められているサポート値のリストは
        /// getPropertyDesc から取得できます。
        /// </remarks>
        /// <param name="inRef">取得するオブジェクトの参照</param>
        /// <param name="inPropertyId">プロパティID</param>
        /// <param name="outPropertyDesc">アプリケーションで設定取得可能なプロパティデータを受け取る変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPropertyDesc(IntPtr inRef, PropId inPropertyId, out EdsPropertyDesc outPropertyDesc) =>
            NativeMethods.EdsGetPropertyDesc(inRef, inPropertyId, out outPropertyDesc);

        /// <summary>
        /// カメラリストを取得します
        /// </summary>
        /// <remarks>
        /// カメラリストを1つのオブジェクトとして取得します。
        /// 複数のカメラが接続している場合、各カメラのオブジェクトを個別に取得できます。
        /// 返されたオブジェクトを使用し終わった時点で、EdsRelease 関数を使用して、オブジェクトを解放して下さい。
        /// </remarks>
        /// <param name="outCameraListRef">カメラリストのオブジェクトを受け取るための変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetCameraList(out IntPtr outCameraListRef) => NativeMethods.EdsGetCameraList(out outCameraListRef);

        /// <summary>
        /// デバイス情報を取得します
        /// </summary>
        /// <remarks>
        /// 指定したカメラのデバイス情報を取得します。
        /// </remarks>
        /// <param name="inCameraRef">デバイス情報を取得するカメラの参照</param>
        /// <param name="outDeviceInfo">デバイス情報を受け取るための変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetDeviceInfo(IntPtr inCameraRef, out EdsDeviceInfo outDeviceInfo) =>
            NativeMethods.EdsGetDeviceInfo(inCameraRef, out outDeviceInfo);

        /// <summary>
        /// カメラへセッションを開き、カメラの制御を始めます
        /// </summary>
        /// <remarks>
        /// カメラに対して、通信を行うセッション開始宣言を行います
        /// ファイルダウンロード中など、カメラが以下の状態の場合は、セッションを
        /// 開始できない場合があります。１秒程度時間を空け再試行して下さい。
        /// ・カメラアクセスランプ点灯中
        /// ・データ書込み中
        /// カメラとセッションを開始できないまま、接続を終了すると、ターゲット
        /// プロセスが応答しなくなります。処理に成功した場合、最後にセッションを
        /// 終了して下さい。
        /// Windows 版ではセッションを開いたカメラを複数台使用できます。
        /// 複数台のカメラから一度にイメージデータのダウンロードを行います。
        /// </remarks>
        /// <param name="inCameraRef">セッションを開くカメラの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsOpenSession(IntPtr inCameraRef) => NativeMethods.EdsOpenSession(inCameraRef);

        /// <summary>
        /// カメラへセッションを閉じ、カメラの制御をやめます
        /// </summary>
        /// <remarks>
        /// カメラに対して、通信を行うセッション終了宣言を行います
        /// </remarks>
        /// <param name="inCameraRef">セッションを終了するカメラの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCloseSession(IntPtr inCameraRef) => NativeMethods.EdsCloseSession(inCameraRef);

        /// <summary>
        /// カメラへコマンドを送信します
        /// </summary>
        /// <remarks>
        /// 引数 inParam でメカ動作やメニューを開くなどの指示を出すことができます
        /// </remarks>
        /// <param name="inCameraRef">コマンドを送信するカメラの参照</param>
        /// <param name="inCommand">送信するプロパティコマンド</param>
        /// <param name="inParam">将来拡張のための引数　現バージョンではEdsdkの機能に影響なし</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSendCommand(IntPtr inCameraRef, CameraCommand inCommand, Int32 inParam) =>
            NativeMethods.EdsSendCommand(inCameraRef, inCommand, inParam);

        /// <summary>
        /// カメラの状態変更命令を行います
        /// </summary>
        /// <remarks>
        /// ユーザインターフェイスロック、テーブルロックの解除をカメラに対し指示できます
        /// </remarks>
        /// <param name="inCameraRef">状態を送信するカメラの参照</param>
        /// <param name="inCameraState">ユーザインターフェイスを解除する場合 kEdsCameraStateUILock
        /// テーブルロックを解除する場合 kEdsCameraStateUnLockAndOffEnent</param>
        /// <param name="inParam">将来拡張のための引数　現バージョンではEdsdkの機能に影響なし</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSendStatusCommand(IntPtr inCameraRef, UInt32 inCameraState, Int32 inParam) =>
            NativeMethods.EdsSendStatusCommand(inCameraRef, inCameraState, inParam);

        /// <summary>
        /// ホストのPCのディスプレイにイメージの表示領域を設定したり、空き容量がどのくらいあるかをカメラに設定します
        /// </summary>
        /// <remarks>
        /// 空き容量が無くなる際はカメラへ残り枚数を設定してください。
        /// 残り枚数が０枚に満たない場合は、EDS_ERR_DEVICE_BUSY を
        /// 返却します。残り枚数が０の場合は、レリーズできません。
        /// </remarks>
        /// <param name="inCameraRef">カメラ容量を設定するカメラの参照</param>
        /// <param name="inCapacity">設定する容量</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetCapacity(IntPtr inCameraRef, EdsCapacity inCapacity) =>
            NativeMethods.EdsSetCapacity(inCameraRef, inCapacity);

        /// <summary>
        /// ストレージ情報を取得します
        /// </summary>
        /// <remarks>
        /// 指定したボリュームのストレージ情報を取得します。
        /// </remarks>
        /// <param name="inCameraRef">ストレージ情報を取得するボリュームの参照</param>
        /// <param name="outVolumeInfo">ストレージ情報を受け取るための変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetVolumeInfo(IntPtr inCameraRef, out EdsVolumeInfo outVolumeInfo) =>
            NativeMethods.EdsGetVolumeInfo(inCameraRef, out outVolumeInfo);

        /// <summary>
        /// ストレージをフォーマットを実行します
        /// </summary>
        /// <remarks>
        /// データがロックされていたり、パーミッションが与えられていない場合はフォーマット
        /// できないことがあります。
        /// </remarks>
        /// <param name="inVolumeRef">フォーマットするボリュームの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsFormatVolume(IntPtr inVolumeRef) => NativeMethods.EdsFormatVolume(inVolumeRef);

        /// <summary>
        /// ディレクトリやファイルを取得します
        /// </summary>
        /// <remarks>
        /// ディレクトリやファイルを取得します。
        /// Win32FindData の FindNextFile や FindFirstFile 関数と
        /// ほぼ同様の情報を取得することが出来ます。
        /// </remarks>
        /// <param name="inDirItemRef">取得するオブジェクト</param>
        /// <param name="outDirItemInfo">取得するファイル属性の受け取り先</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetDirectoryItemInfo(IntPtr inDirItemRef, out EdsDirectoryItemInfo outDirItemInfo) =>
            NativeMethods.EdsGetDirectoryItemInfo(inDirItemRef, out outDirItemInfo);

        /// <summary>
        /// ディレクトリやファイルを削除します
        /// </summary>
        /// <remarks>
        /// ディレクトリやファイルを削除します。
        /// </remarks>
        /// <param name="inDirItemRef">削除情報</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsDeleteDirectoryItem(IntPtr inDirItemRef) => NativeMethods.EdsDeleteDirectoryItem(inDirItemRef);

        /// <summary>
        /// この関数は、カメラからオブジェクトのイメージまたは全てのファイルをダウンロードします
        /// </summary>
        /// <remarks>
        /// オブジェクトの内容をストリームにダウンロードします。
        /// </remarks>
        /// <param name="inDirItemRef">ダウンロード対象のディレクトリアイテム</param>
        /// <param name="inReadSize">ダウンロードバイトサイズ</param>
        /// <param name="outStream">書き込みストリーム</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsDownload(IntPtr inDirItemRef, UInt64 inReadSize, IntPtr outStream) =>
            NativeMethods.EdsDownload(inDirItemRef, inReadSize, outStream);

        /// <summary>
        /// ダウンロード中の処理を停止(キャンセル)します
        /// </summary>
        /// <remarks>
        /// ダウンロード中の処理をキャンセルします。
        /// </remarks>
        /// <param name="inDirItemRef">ダウンロード対象のディレクトリアイテム</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsDownloadCancel(IntPtr inDirItemRef) => NativeMethods.EdsDownloadCancel(inDirItemRef);

        /// <summary>
        /// ダウンロードを終了しファイルをクローズします
        /// カメラに取り込まれた画像を全て転送後、カメラ内の画像を削除します
        /// EDS_PROP_SAVETO E_SAVETO_CAMERA を指定時の転送後削除
        /// </summary>
        /// <param name="inDirItemRef">ダウンロード対象のディレクトリアイテム</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsDownloadComplete(IntPtr inDirItemRef) =>
            NativeMethods.EdsDownloadComplete(inDirItemRef);

        /// <summary>
        /// 引数で示されるカメラ内の参照のオブジェクトのサムネイルイメージをダウンロードします
        /// </summary>
        /// <remarks>
        /// この命令は、JPEG や TIFF の場合のサムネイルイメージをダウンロードします。
        /// サムネイルのデータサイズは、160×120ピクセルです。
        /// </remarks>
        /// <param name="inDirItemRef">ダウンロード対象のディレクトリアイテム</param>
        /// <param name="outStream">書き込みストリーム</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsDownloadThumbnail(IntPtr inDirItemRef, IntPtr outStream) =>
            NativeMethods.EdsDownloadThumbnail(inDirItemRef, outStream);

        /// <summary>
        /// 属性の情報を取得します
        /// </summary>
        /// <remarks>
        /// 属性の情報を取得します。
        /// </remarks>
        /// <param name="inDirItemRef">取得対象のディレクトリアイテム</param>
        /// <param name="outFileAttribute">取得する属性情報</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetAttribute(IntPtr inDirItemRef, out FileAttributes outFileAttribute) =>
            NativeMethods.EdsGetAttribute(inDirItemRef, out outFileAttribute);

        /// <summary>
        /// 属性の情報を設定します
        /// </summary>
        /// <remarks>
        /// 属性の情報を設定します。
        /// </remarks>
        /// <param name="inDirItemRef">設定対象のディレクトリアイテム</param>
        /// <param name="inFileAttribute">設定する属性情報</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetAttribute(IntPtr inDirItemRef, FileAttributes inFileAttribute) =>
            NativeMethods.EdsSetAttribute(inDirItemRef, inFileAttribute);

        /// <summary>
        /// ファイルストリームを作成します
        /// </summary>
        /// <remarks>
        /// SDK内でファイルの読み書きを行うストリームを作成する関数になります。
        /// 既存の作成したストリームオブジェクトを使いまわしたりする場合は
        /// 「EdsCreateFileStreamEx」を使って下さい。
        /// この関数内の処理内容は以下と同様です。
        /// １．EdsCreateFileStream でストリームを作成
        /// ２．EdsSetProgressCallback でコールバック関数を登録
        /// </remarks>
        /// <param name="inFileName">作成するファイル名</param>
        /// <param name="inCreateDisposition">作成要求の動作</param>
        /// <param name="inDesiredAccess">アクセス属性 読み込み、書き込みの選択</param>
        /// <param name="outStream">作成されたストリームの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCreateFileStream(string inFileName, FileCreateDisposition inCreateDisposition,
            Access inDesiredAccess, out IntPtr outStream) =>
            NativeMethods.EdsCreateFileStream(inFileName, inCreateDisposition, inDesiredAccess, out outStream);

        /// <summary>
        /// メモリストリームの作成します
        /// </summary>
        /// <remarks>
        /// SDK内でメモリ内の読み書きを行うストリームを作成する関数になります。
        /// </remarks>
        /// <param name="inBufferSize">作成メモリサイズ</param>
        /// <param name="outStream">作成されたストリームの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCreateMemoryStream(UInt64 inBufferSize, out IntPtr outStream) =>
            NativeMethods.EdsCreateMemoryStream(inBufferSize, out outStream);

        /// <summary>
        /// ファイルストリームの拡張を作成します
        /// </summary>
        /// <remarks>
        /// 引数で指定したファイルを生成し、読み込みのみ可能なストリームを返します。
        /// </remarks>
        /// <param name="inFileName">ファイル名</param>
        /// <param name="inCreateDisposition">作成要求の動作</param>
        /// <param name="inDesiredAccess">アクセス属性 読み込み、書き込みの選択</param>
        /// <param name="outStream">作成されたストリームの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCreateFileStreamEx(string inFileName, FileCreateDisposition inCreateDisposition,
            Access inDesiredAccess, out IntPtr outStream) =>
            NativeMethods.EdsCreateFileStreamEx(inFileName, inCreateDisposition, inDesiredAccess, out outStream);

        /// <summary>
        /// メモリストリームの作成します
        /// </summary>
        /// <remarks>
        /// 指定したメモリを使用してストリームを作成出来ます
        /// </remarks>
        /// <param name="inUserBuffer">使用するメモリ</param>
        /// <param name="inBufferSize">作成メモリサイズ</param>
        /// <param name="outStream">作成されたストリームの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCreateMemoryStreamFromPointer(IntPtr inUserBuffer, UInt64 inBufferSize,
            out IntPtr outStream) =>
            NativeMethods.EdsCreateMemoryStreamFromPointer(inUserBuffer, inBufferSize, out outStream);

        /// <summary>
        /// メモリストリームのポインタを取得します
        /// </summary>
        /// <remarks>
        /// EdsCreateMemoryStream で作成したメモリストリームで使用しているメモリを取得できます
        /// </remarks>
        /// <param name="inStreamRef">メモリストリームの参照</param>
        /// <param name="outPointer">メモリストリームで使用しているメモリのポインタ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPointer(IntPtr inStreamRef, out IntPtr outPointer) => NativeMethods.EdsGetPointer(inStreamRef, out outPointer);

        /// <summary>
        /// 指定したサイズのデータをストリームから読み込む
        /// </summary>
        /// <remarks>
        /// 指定したストリームから指定した長さのデータを、指定したメモリへ読み込みます
        /// </remarks>
        /// <param name="inStreamRef">読み込むストリーム参照</param>
        /// <param name="inReadSize">読み込みサイズ</param>
        /// <param name="outBuffer">読み込みデータを受け取るためのメモリの参照</param>
        /// <param name="outReadSize">実際に読み込んだデータのサイズ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsRead(IntPtr inStreamRef, UInt64 inReadSize, IntPtr outBuffer, out UInt64 outReadSize) =>
            NativeMethods.EdsRead(inStreamRef, inReadSize, outBuffer, out outReadSize);

        /// <summary>
        /// 指定したサイズのデータをストリームに書き込む
        /// </summary>
        /// <remarks>
        /// 指定したサイズのデータを、指定したメモリからストリームへ書き込みます
        /// </remarks>
        /// <param name="inStreamRef">書き込むストリーム参照</param>
        /// <param name="inWriteSize">書き込みサイズ</param>
        /// <param name="inBuffer">書き込みデータへのポインタ</param>
        /// <param name="outWrittenSize">書き込んだサイズ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsWrite(IntPtr inStreamRef, UInt64 inWriteSize, IntPtr inBuffer, out UInt64 outWrittenSize) =>
            NativeMethods.EdsWrite(inStreamRef, inWriteSize, inBuffer, out outWrittenSize);

        /// <summary>
        /// ストリームを指定したポイントへ移動
        /// </summary>
        /// <remarks>
        /// データの読み書きを行うファイルはファイルポインタを移動できます。
        /// SDK 内でもファイルポインタを使用して、イメージデータの読込み等を行うのでご注意下さい。
        /// </remarks>
        /// <param name="inStreamRef">移動するストリーム参照</param>
        /// <param name="inSeekOffset">移動するサイズ</param>
        /// <param name="inSeekOrigin">inSeekOffsetで何処からどのくらい移動するかを指定</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSeek(IntPtr inStreamRef, Int64 inSeekOffset, SeekOrigin inSeekOrigin) =>
            NativeMethods.EdsSeek(inStreamRef, inSeekOffset, inSeekOrigin);

        /// <summary>
        /// ストリームの現在地を取得
        /// </summary>
        /// <remarks>
        /// ストリーム先頭の現在地を取得します
        /// </remarks>
        /// <param name="inStreamRef">現在地を確認するストリームの参照</param>
        /// <param name="outPosition">ストリーム先頭の現在地</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetPosition(IntPtr inStreamRef, out UInt64 outPosition) =>
            NativeMethods.EdsGetPosition(inStreamRef, out outPosition);

        /// <summary>
        /// ストリームのサイズを取得
        /// </summary>
        /// <remarks>
        /// ストリームのサイズを取得します
        /// </remarks>
        /// <param name="inStreamRef">サイズを確認するストリームの参照</param>
        /// <param name="outLength">ストリームのサイズ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetLength(IntPtr inStreamRef, out UInt64 outLength) =>
            NativeMethods.EdsGetLength(inStreamRef, out outLength);

        /// <summary>
        /// 指定したサイズのデータ分をストリーム分へ書き込む
        /// </summary>
        /// <remarks>
        /// 指定したサイズを、指定したストリームへ書き込む
        /// </remarks>
        /// <param name="inStreamRef">コピー元のストリームの参照</param>
        /// <param name="inWriteSize">書き込みサイズ</param>
        /// <param name="outStreamRef">コピー先のストリームの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCopyData(IntPtr inStreamRef, UInt64 inWriteSize, IntPtr outStreamRef) =>
            NativeMethods.EdsCopyData(inStreamRef, inWriteSize, outStreamRef);

        /// <summary>
        /// プログレスバー動作に応じてコールバックを登録します
        /// </summary>
        /// <remarks>
        /// ストリームに進捗状況表示を行うためのコールバックを登録します。
        /// </remarks>
        /// <param name="inRef">ストリーム参照。</param>
        /// <param name="inProgressFunc">コールバック関数。</param>
        /// <param name="inProgressOption">イベントを通知するタイミング。</param>
        /// <param name="inContext">コールバック関数に渡す任意のパラメータ。</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetProgressCallback(IntPtr inRef, EdsProgressCallback inProgressFunc,
            ProgressOption inProgressOption, IntPtr inContext) =>
            NativeMethods.EdsSetProgressCallback(inRef, inProgressFunc, inProgressOption, inContext);

        /// <summary>
        /// イメージを参照する、イメージストリームを作成します
        /// </summary>
        /// <remarks>
        /// 簡易イメージオブジェクトのイメージストリームを作成します。
        /// </remarks>
        /// <param name="inStreamRef">簡易イメージ オブジェクトを参照するストリーム</param>
        /// <param name="outImageRef">簡易イメージ オブジェクトのイメージストリーム</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCreateImageRef(IntPtr inStreamRef, out IntPtr outImageRef) =>
            NativeMethods.EdsCreateImageRef(inStreamRef, out outImageRef);

        /// <summary>
        /// イメージ情報を取得する
        /// </summary>
        /// <remarks>
        /// 指定したイメージの、指定したタイプの情報を取得します。
        /// </remarks>
        /// <param name="inImageRef">情報を取得するイメージの参照</param>
        /// <param name="inImageSource">情報を取得するイメージのタイプ</param>
        /// <param name="outImageInfo">指定したイメージ情報へのポインタ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetImageInfo(IntPtr inImageRef, ImageSource inImageSource, out EdsImageInfo outImageInfo) =>
            NativeMethods.EdsGetImageInfo(inImageRef, inImageSource, out outImageInfo);

        /// <summary>
        /// 引数で示される画像データを指定されたストリーム上へダウンロードします
        /// </summary>
        /// <remarks>
        /// イメージをストリーム上に保存するのみで、ファイル上には保存されない。
        /// </remarks>
        /// <param name="inImageRef">エクスポートするイメージの参照</param>
        /// <param name="inImageSource">エクスポートするイメージ内のソース部分</param>
        /// <param name="inImageType">指定イメージ領域の出力画像形式</param>
        /// <param name="inSrcRect">変換元領域の左上の座標と幅</param>
        /// <param name="inDstSize">変換後画像のサイズ</param>
        /// <param name="outStreamRef">エクスポートするファイルのストリーム</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetImage(IntPtr inImageRef, ImageSource inImageSource, TargetImageType inImageType,
            EdsRect inSrcRect, EdsSize inDstSize, IntPtr outStreamRef) =>
            NativeMethods.EdsGetImage(inImageRef, inImageSource, inImageType, inSrcRect, inDstSize, outStreamRef);

        /// <summary>
        /// 撮影した画像に対して画像保存の設定を行います
        /// </summary>
        /// <remarks>
        /// 画像保存設定を行うことで、指定した形式の画像を現像して、ファイルに出力できます。
        /// </remarks>
        /// <param name="inImageRef">画像保存設定するイメージの参照</param>
        /// <param name="inImageType">保存する画像形式</param>
        /// <param name="inSaveSetting">イメージの出力情報</param>
        /// <param name="outStreamRef">保存するファイルストリーム</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSaveImage(IntPtr inImageRef, TargetImageType inImageType, EdsSaveImageSetting inSaveSetting,
            IntPtr outStreamRef) => NativeMethods.EdsSaveImage(inImageRef, inImageType, inSaveSetting, outStreamRef);

        /// <summary>
        /// イメージデータが保存されているメモリのキャッシュを有効または無効にします
        /// </summary>
        /// <remarks>
        /// EdsGetImage で動作中に inUseCache パラメータを kEdsCacheEnable に設定して、
        /// 関数を呼び出すことで、最後にアクセスが成功したキャッシュがメモリ上に保存されます。
        /// </remarks>
        /// <param name="inImageRef">エクスポートするイメージの参照</param>
        /// <param name="inUseCache">真の場合、キャッシュを使用。偽の場合は、キャッシュを解放</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCacheImage(IntPtr inImageRef, Boolean inUseCache) =>
            NativeMethods.EdsCacheImage(inImageRef, inUseCache);

        /// <summary>
        /// 撮影時のイメージプロパティを、簡易イメージオブジェクトへ反映させます
        /// </summary>
        /// <remarks>
        /// 撮影日時（kEdsPropID_DateTimeOriginal）、コメント（kEdsPropID_Description）、
        /// オーナー名（kEdsPropID_PhotographerName、kEdsPropID_CopyrightHolderName、
        /// kEdsPropID_Copyright）。これらのデータは、撮影後変更することが可能です。
        /// イメージストリームを操作して、見えるイメージは変更しないでおくことを推奨します。
        /// </remarks>
        /// <param name="inImageRef">プロパティを反映させる簡易イメージ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsReflectImageProperty(IntPtr inImageRef) => NativeMethods.EdsReflectImageProperty(inImageRef);

        /// <summary>
        /// イメージを参照する、イメージストリームを作成します
        /// </summary>
        /// <remarks>
        /// EVF 画像オブジェクトのイメージストリームを作成します。
        /// 使用後は必ず EdsRelease を呼び出して参照を解放して下さい。
        /// </remarks>
        /// <param name="inStreamRef">EVF画像オブジェクトを参照するストリーム</param>
        /// <param name="outEvfImageRef">作成したEVF画像オブジェクトの参照</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsCreateEvfImageRef(IntPtr inStreamRef, out IntPtr outEvfImageRef) =>
            NativeMethods.EdsCreateEvfImageRef(inStreamRef, out outEvfImageRef);

        /// <summary>
        /// カメラから最新のライブビュー表示用画像を
        /// システム内に保存します。このメソッドを実行する前に
        /// ライブビュー表示を開始して下さい。
        /// </summary>
        /// <remarks>
        /// ライブビュー表示機能の実行から呼び出してください。
        /// EdsCreateEvfImageRef で作成された EVF 画像オブジェクトへ格納さ
        /// れた画像はライブビュー表示可能なように、内部で復号化処理されます。
        /// 表示可能な画像を取得するには EdsGetPropertyData を使用してくだ
        /// さい。
        /// マルチスレッド内で継続して呼び出してください。
        /// ライブビュー表示の途中で露出補正値や絞りの値を変更すると、変更
        /// された値と ImageInfo が含む情報に異なることがあります。
        /// </remarks>
        /// <param name="inCameraRef">イメージダウンロードを行うカメラ</param>
        /// <param name="outEvfImageRef">ビュー画像の情報を受け取る変数</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsDownloadEvfImage(IntPtr inCameraRef, IntPtr outEvfImageRef) =>
            NativeMethods.EdsDownloadEvfImage(inCameraRef, outEvfImageRef);

        /// <summary>
        /// カメラ接続時のコールバック関数を登録します
        /// </summary>
        /// <remarks>
        /// カメラとの通信を行う前にこのメソッドを使用して、イベント通知を使用する場合はコールバック
        /// を登録します。カメラを複数台接続している状態で、同時にイベント登録を行い、通知を行いたい
        /// 場合は EdsGetCameraList メソッドからカメラのオブジェクトを取得して、
        /// connectされてきているオブジェクトで同一か比較してください。
        /// </remarks>
        /// <param name="inCameraAddedHandler">カメラ接続通知のコールバック関数</param>
        /// <param name="inContext">コールバック関数に渡す任意パラメータ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetCameraAddedHandler(EdsCameraAddedHandler inCameraAddedHandler, IntPtr inContext) =>
            NativeMethods.EdsSetCameraAddedHandler(inCameraAddedHandler, inContext);

        /// <summary>
        /// イベント通知を行うコールバック関数を登録します
        /// </summary>
        /// <remarks>
        /// PropertyEvent.Allで登録できない。
        /// </remarks>
        /// <param name="inCameraRef">イベント発生を調べるカメラの参照</param>
        /// <param name="inEvnet">プロパティイベントのタイプ</param>
        /// <param name="inPropertyEventHandler">プロパティ変更通知を受け取るコールバック関数</param>
        /// <param name="inContext">コールバック関数に渡す任意パラメータ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetPropertyEventHandler(IntPtr inCameraRef, PropertyEvent inEvnet,
            EdsPropertyEventHandler inPropertyEventHandler, IntPtr inContext) =>
            NativeMethods.EdsSetPropertyEventHandler(inCameraRef, inEvnet, inPropertyEventHandler, inContext);

        /// <summary>
        /// イベント通知を行うコールバック関数を登録します
        /// </summary>
        /// <remarks>
        /// ObjectEvent.All で登録できない。
        /// </remarks>
        /// <param name="inCameraRef">イベント発生を調べるカメラの参照</param>
        /// <param name="inEvnet">オブジェクトイベントのタイプ</param>
        /// <param name="inObjectEventHandler">転送イベント通知を受け取るコールバック関数</param>
        /// <param name="inContext">コールバック関数に渡す任意パラメータ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetObjectEventHandler(IntPtr inCameraRef, ObjectEvent inEvnet,
            EdsObjectEventHandler inObjectEventHandler, IntPtr inContext) =>
            NativeMethods.EdsSetObjectEventHandler(inCameraRef, inEvnet, inObjectEventHandler, inContext);

        /// <summary>
        /// カメラの状態変更を調べるためのコールバック関数を登録します
        /// </summary>
        /// <remarks>
        /// カメラで起こったイベントを受け取るためのコールバック関数を登録します。
        /// </remarks>
        /// <param name="inCameraRef">イベント発生を調べるカメラの参照</param>
        /// <param name="inEvnet">カメラ状態変更イベントのタイプ</param>
        /// <param name="inStateEventHandler">カメラ状態変更通知を受け取るコールバック関数</param>
        /// <param name="inContext">コールバック関数に渡す任意パラメータ</param>
        /// <returns>処理結果コード</returns>
        public EdsError EdsSetCameraStateEventHandler(IntPtr inCameraRef, StateEvent inEvnet,
            EdsStateEventHandler inStateEventHandler, IntPtr inContext) =>
            NativeMethods.EdsSetCameraStateEventHandler(inCameraRef, inEvnet, inStateEventHandler, inContext);

        /// <summary>
        /// 登録したコールバックで取りこぼしたイベントを調べます
        /// </summary>
        /// <remarks>
        /// コールバック関数には非同期タスクで通知されたイベントのみを格納し、通知されます。
        /// 同時にカメラ、ストレージ等のオブジェクトに対して 2 回以上通知されてきた場合、
        /// イベントを取りこぼす可能性があります。利用シーンでは FIFO で処理が行われます。
        /// その為、転送イベント通知を行っている間はメソッドを使用してください。
        /// </remarks>
        /// <returns>処理結果コード</returns>
        public EdsError EdsGetEvent() => NativeMethods.EdsGetEvent();

    }
}
