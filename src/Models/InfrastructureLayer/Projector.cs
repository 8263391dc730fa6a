/*
 * Models one networked projector, plus the wrapper that its factory commands return results in. A
 * Projector owns three command helpers (factory, user and Web API pattern drawing), built against
 * one IP address and one shared sync object; SetProjectorIPAddress keeps all three in step. The
 * Update methods and FetchStartupInfo fill the name and descriptive fields over user commands, and
 * each resets its field to null on failure. FetchStartupWebApiInfo probes Web API support and
 * panel size in an open-port, factory-command, close-port sequence. A shared None instance sits on
 * the loopback address, and DrawPatternException carries the failing projector's address through
 * serialization.
 */
using System;
using System.Linq;
using System.Net;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// Pairs a factory command result code with its payload. The single-argument constructor
    /// assumes success, so IsOk is true exactly when the code is Ok.
    /// </summary>
    public class FactoryCommandResponse<TValue>
    {
        // 実行結果コード
        public FactoryCommandResponseCode ResponseCode
        {
            get;
            private set;
        }

        // パラメーター
        public TValue Content
        {
            get;
            private set;
        }

        public FactoryCommandResponse(FactoryCommandResponseCode responseCode, TValue content)
        {
            ResponseCode = responseCode;
            Content = content;
        }

        public FactoryCommandResponse(TValue content)
            : this(FactoryCommandResponseCode.Ok, content)
        {
        }

        public bool IsOk
        {
            get
            {
                return (ResponseCode == FactoryCommandResponseCode.Ok);
            }
        }
    }


	/// <summary>
	///		プロジェクターを表すクラスです。
	/// </summary>
	public class Projector : BindableBase
	{
        /// <summary>
        /// Guards the lazy creation of _none, so concurrent first reads of None all get the same
        /// instance.
        /// </summary>
        private static readonly object _noneMutex = new object();


        #region プロパティ

        // プロジェクタのシリアル番号
        public string ProjectorSerialNumber
        {
            get;
            private set;
        }


        // WebAPI をサポートしているか
        // null のときは不明
        public bool? WebApiSupport
        {
            get;
            private set;
        }


        // プロジェクターの IP アドレス
        private IPAddress _projectorIPAddress;
        /// <summary>
        /// Setters go through SetProperty with the property name as a literal string, so renaming a
        /// property also means changing that string for change notifications to match.
        /// </summary>
        public IPAddress ProjectorIPAddress
        {
            get { return _projectorIPAddress; }
            private set { SetProperty(ref _projectorIPAddress, value, "ProjectorIPAddress"); }
        }


        // プロジェクターに設定された名前
        private string _projectorName;
        public string ProjectorName
        {
            get { return _projectorName; }
            private set { SetProperty(ref _projectorName, value, "ProjectorName"); }
        }

        private string _productCode;
        public string ProductCode
        {
            get { return _productCode; }
            private set { SetProperty(ref _productCode, value, "ProductCode"); }
        }

        private string _romVersion;
        public string RomVersion
        {
            get { return _romVersion; }
            private set { SetProperty(ref _romVersion, value, "RomVersion"); }
        }

        private string _projectorComment;
        public string ProjectorComment
        {
            get { return _projectorComment; }
            private set { SetProperty(ref _projectorComment, value, "ProjectorComment"); }
        }

        // プロジェクターの解像度(PT-RZ12KJ の場合 2880, 1800) 
        private Size _panelSize;
        /// <summary>
        /// Set only by FetchStartupWebApiInfo or the debug setters. Until then it keeps the default
        /// Size of 0 by 0, so two unprobed projectors compare equal in EqualPanelResolution.
        /// </summary>
        public Size PanelSize
        {
            get { return _panelSize; }
            private set { SetProperty(ref _panelSize, value, "PanelSize"); }
        }


        // コンストラクターの引数にない値は setter 経由でもいじらせないようにしておく
        public void DebugSetPanelSize(Size value)
        {
            PanelSize = value;
        }
        /// <summary>
        /// Outside this class, the debug setters are the only way to change PanelSize.
        /// </summary>
        public void DebugSetPanelSize(int width, int height)
        {
            DebugSetPanelSize(new Size(width, height));
        }


        // パターン展開レートを指定して実行する前の入力レート(Bt.709 60p固定) 
        public RasterFrequency RasterFrequencyBeforeChange { get; set; }

        // 現在の入力レート
        public RasterFrequency InputFrequency { get; set; }


        // 初期化処理の排他制御に使うプロジェクターごとのMutex名 
        public string InitializeProjectorMutexName
        {
            get;
            private set;
        }


        // このプロジェクターに対するファクトリーコマンドの管理 
        public IFactoryCommand FactoryCommand
        {
            get;
            private set;
        }

        // このプロジェクターに対するユーザーコマンドの管理 
        public IUserCommand UserCommand
        {
            get;
            private set;
        }


        // Web API 経由でパターンを描画できるようにする 
        public IDrawPattern DrawPattern
        {
            get;
            private set;
        }

        #endregion

        #region None プロジェクター

        /// <summary>
        /// Takes the lock on every read. The first read creates the instance and every later read
        /// returns the same object, with a fixed marker serial number and a null mutex name.
        /// </summary>
        public static Projector None
        {
            get
            {
                lock (_noneMutex)
                {
                    if (_none != null)
                    {
                        return _none;
                    }

                    _none = CreateNoneProjector();
                    return _none;
                }
            }
        }

        private static Projector CreateNoneProjector()
        {
            // Goes through the public constructor, so the None projector also gets real command
            // helpers aimed at the loopback address.
            return new Projector(IPAddress.Loopback)
            {
                ProjectorSerialNumber = "***** None *****",
            };
        }

        private static Projector _none;

        #endregion

        #region コンストラクター

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="ipaddress"></param>
        public Projector(IPAddress ipaddress)
        {
            ProjectorIPAddress = ipaddress ?? throw new ArgumentNullException(nameof(ipaddress));

            // A new object per projector, handed to all three helpers. Helpers of the same
            // projector share it, and helpers of different projectors never do.
            object syncBasic = new object();
            FactoryCommand = new FactoryCommand(ipaddress, syncBasic);
            UserCommand = new UserCommand(ipaddress, syncBasic);
            DrawPattern = new DrawPatternByWebApi(ipaddress, syncBasic);
        }

        /// <summary>
        /// Same result as calling the constructor. A null address throws ArgumentNullException
        /// before any helper is built.
        /// </summary>
        public static Projector DefaultInstanceCreator(IPAddress ipaddress)
        {
            if (ipaddress == null)
            {
                throw new ArgumentNullException(nameof(ipaddress));
            }

            return new Projector(ipaddress);
        }


        /// <summary>
        /// コンストラクター (DEBUG用)
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="ipaddress"></param>
        /// <param name="factoryCommand"></param>
        /// <param name="userCommand"></param>
        /// <param name="drawPattern"></param>
        public Projector(string serialNumber, IPAddress ipaddress, IFactoryCommand factoryCommand, IUserCommand userCommand, IDrawPattern drawPattern)
        {
            ProjectorSerialNumber = serialNumber ?? throw new ArgumentNullException(nameof(serialNumber));

            ProjectorIPAddress = ipaddress ?? throw new ArgumentNullException(nameof(ipaddress));

            FactoryCommand = factoryCommand ?? throw new ArgumentNullException(nameof(factoryCommand));

            UserCommand = userCommand ?? throw new ArgumentNullException(nameof(userCommand));

            DrawPattern = drawPattern ?? throw new ArgumentNullException(nameof(drawPattern));
        }


        /// <summary>
        /// IP アドレスを変更します。
        /// </summary>
        /// <param name="ipaddress"></param>
        public void SetProjectorIPAddress(IPAddress ipaddress)
        {
            ProjectorIPAddress = ipaddress ?? throw new ArgumentNullException(nameof(ipaddress));

            FactoryCommand.SetProjectorIPAddress(ipaddress);
            UserCommand.SetProjectorIPAddress(ipaddress);
            DrawPattern.SetProjectorIPAddress(ipaddress);
        }


        /// <summary>
        /// プロジェクターのシリアル番号が等しければ true。
        /// シリアル番号以外が等しいかどうかは調べない。
        /// </summary>
        /// <param name="projector"></param>
        public bool EqualProjectorSerialNumber(Projector projector)
        {
            if (projector == null)
            {
                return false;
            }
            return EqualProjectorSerialNumber(projector.ProjectorSerialNumber);
        }

        /// <summary>
        /// プロジェクターのシリアル番号と引数のシリアル番号が等しければ true。
        /// シリアル番号以外が等しいかどうかは調べない。
        /// </summary>
        /// <param name="serialNumber"></param>
        public bool EqualProjectorSerialNumber(string serialNumber)
        {
            if (serialNumber == null)
            {
                return (ProjectorSerialNumber == null);
            }
            if (ProjectorSerialNumber == null)
            {
                return false;
            }
            return string.CompareOrdinal(ProjectorSerialNumber, serialNumber) == 0;
        }

        /// <summary>
        /// プロジェクターの解像度が等しければ true。
        /// 解像度以外が等しいかどうかは調べない。
        /// </summary>
        /// <param name="projector"></param>
        public bool EqualPanelResolution(Projector projector)
        {
            if (projector == null)
            {
                return false;
            }

            if (PanelSize.Width != projector.PanelSize.Width)
            {
                return false;
            }
            if (PanelSize.Height != projector.PanelSize.Height)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Web API の有効・無効を切り替えます。
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool EnableWebApi(bool state)
        {
            // 使えないものは無視する
            if (WebApiSupport.Equals(true) == false)
            {
                return false;
            }


            IUserCommand userCommand = UserCommand;
            if (userCommand.SendSetFcmdPortOpenCommand() != UserCommandResponseCode.Ok)
            {
                return false;
            }
            try
            {
                return FcmdSetWebTestPatternState(FactoryCommand, state);
            }
            finally
            {
                userCommand.SendSetFcmdPortCloseCommand();
            }
        }

        #endregion

        #region 便利メソッド

        /// <summary>
        /// Uses the invariant culture. A null serial number or name is formatted as empty text.
        /// ProjectorIPAddress cannot be null here, because every path that sets it rejects null.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "ID[{0}] NAME[{1}] IPAddress[{2}]",
                                                                    ProjectorSerialNumber,
                                                                    ProjectorName, 
                                                                    ProjectorIPAddress.ToString()
                                );
        }

        /// <summary>
        /// For example, serial number "X123" gives "MPAA_GenerateInitializeProjectorMutex_X123".
        /// The name therefore depends only on the serial number.
        /// </summary>
        private static string GenerateInitializeProjectorMutexName(string projectorSerialNumber)
        {
            return string.Format(CultureInfo.InvariantCulture, "MPAA_GenerateInitializeProjectorMutex_{0}", projectorSerialNumber);
        }

        #endregion

        #region コマンドを使うもの

        /// <summary>
        /// Runs four independent queries in this order. A failure nulls only its own field and does
        /// not stop the rest. The serial number is not part of this and needs
        /// UpdateProjectorSerialNumber.
        /// </summary>
        public void FetchStartupInfo()
        {
            UpdateProjectorName();
            UpdateProductCode();
            UpdateRomVersion();
            UpdateProjectorComment();
        }

        // プロジェクターのシリアル番号を取得して更新する
        public bool UpdateProjectorSerialNumber()
        {
            UserCommandResponse<string> response = UserCommand.SendGetSerialNumberCommand();
            if (response == null || response.IsOk == false)
            {
                ProjectorSerialNumber = null;
                InitializeProjectorMutexName = null;
                return false;
            }
            string projectorSerialNumber = response.Content;

            ProjectorSerialNumber = projectorSerialNumber;
            InitializeProjectorMutexName = GenerateInitializeProjectorMutexName(projectorSerialNumber);

            return true;
        }

        /// <summary>
        /// The same pattern as the other Update methods: a null or non-Ok response sets the field
        /// to null, and otherwise the response content is stored.
        /// </summary>
        public void UpdateProjectorName()
        {
            UserCommandResponse<string> response = UserCommand.SendGetProjectorNameCommand();
            if (response == null || response.IsOk == false)
            {
                ProjectorName = null;
                return;
            }

            ProjectorName = response.Content;
        }

        public void UpdateProductCode()
        {
            UserCommandResponse<string> response = UserCommand.SendGetProductCodeCommand();
            if (response == null || response.IsOk == false)
            {
                ProductCode = null;
                return;
            }

            ProductCode = response.Content;
        }

        public void UpdateRomVersion()
        {
            UserCommandResponse<string> response = UserCommand.SendGetRomVersionCommand();
            if (response == null || response.IsOk == false)
            {
                RomVersion = null;
                return;
            }

            RomVersion = response.Content;
        }

        public void UpdateProjectorComment()
        {
            UserCommandResponse<string> response = UserCommand.SendGetProjectorCommentCommand();
            if (response == null || response.IsOk == false)
            {
                ProjectorComment = null;
                return;
            }

            ProjectorComment = response.Content;
        }

        // WebAPI のサポートとパネルサイズの情報を取得
        public void FetchStartupWebApiInfo()
        {
            IFactoryCommand factoryCommand = FactoryCommand;
            IUserCommand userCommand = UserCommand;
            IDrawPattern webapi = DrawPattern;

            // Web API がサポートされているか調べたいので、
            // 電源が入っていることが重要。
            var getPowerResponse = userCommand.SendGetPowerCommand();
            // A null response or any power state other than On returns at once, before the port is
            // opened. WebApiSupport keeps its previous value, for example null.
            if (getPowerResponse == null || (getPowerResponse.Content != PowerStatus.On))
            {
                return;
            }

            // 値を得ることは目的でないので、
            // 電源が入っているか調べてから Web API がサポートされているか調べて速やかに畳む。
            if (userCommand.SendSetFcmdPortOpenCommand() != UserCommandResponseCode.Ok)
            {
                // Opening the port failed, so the method returns before try, and no close command
                // is sent.
                return;
            }

            // Becomes true once the test pattern state is known to be on, whether it was already
            // on or was switched on here. finally uses it to decide whether to switch the state
            // back off.
            bool testPatternOn = false;
            try
            {
                var webTestPatternStateResult = factoryCommand.SendGetWebTestPatternState();
                if (webTestPatternStateResult == null)
                {
                    return;
                }
                // A non-Ok result marks the projector as unsupported, except for
                // MpaaCommunicationError. That code leaves WebApiSupport unchanged, so a
                // communication failure is not recorded as lack of support. A null result likewise
                // changes nothing.
                if (webTestPatternStateResult.ResponseCode != FactoryCommandResponseCode.Ok)
                {
                    if (webTestPatternStateResult.ResponseCode != FactoryCommandResponseCode.MpaaCommunicationError)
                    {
                        WebApiSupport = false;
                    }
                    return;
                }

                // FCMD で WebAPI用ソフト電源起動を ON にする動作により、WebAPI に描いているパターンが消去される現象を防ぐ為、
                // 先に WebAPI の設定状態を確認し、WebAPI用ソフト電源起動を ON の設定になっていた場合は、WebAPI用ソフト電源起動のON設定を行わない。
                if (webTestPatternStateResult.Content.Value == false)
                {
                    var ticketResult = factoryCommand.SendGenerateOneTimePasscode();
                    if (ticketResult == null)
                    {
                        return;
                    }

                    if (ticketResult.ResponseCode != FactoryCommandResponseCode.Ok)
                    {
                        if (ticketResult.ResponseCode != FactoryCommandResponseCode.MpaaCommunicationError)
                        {
                            WebApiSupport = false;
                        }
                        return;
                    }
                    // Each set command uses a freshly generated passcode.
                    // FcmdSetWebTestPatternState generates its own passcode rather than reusing
                    // this one.
                    ushort ticket = ticketResult.Content.Value;

                    var responseCode = factoryCommand.SendSetWebTestPatternState(ticket, true);
                    if (responseCode != FactoryCommandResponseCode.Ok)
                    {
                        if (responseCode != FactoryCommandResponseCode.MpaaCommunicationError)
                        {
                            WebApiSupport = false;
                        }
                        return;
                    }
                }
                testPatternOn = true;

                // サポートしていれば常にパネルサイズを取得できるはず
                Size? panelSize;
                // WebApiGetPanelSize returns null when the drawing helper throws
                // DrawPatternException. That counts as unsupported, even though the state was
                // switched on.
                panelSize = WebApiGetPanelSize(webapi);
                if (panelSize == null)
                {
                    WebApiSupport = false;
                    return;
                }
                PanelSize = panelSize.Value;
                WebApiSupport = true;
            }
            finally
            {
                // If support was not confirmed and the state is on, it is switched off before the
                // port is closed, and the result is ignored. This also switches off a state that
                // was already on before the probe, for example when the panel size read fails.
                if (WebApiSupport.Equals(true) == false)
                {
                    if (testPatternOn)
                    {
                        FcmdSetWebTestPatternState(factoryCommand, false);
                    }
                }
                userCommand.SendSetFcmdPortCloseCommand();
            }
        }

        /// <summary>
        /// Generates a passcode and uses it for one state change. Returns false on a null or non-Ok
        /// passcode result, and otherwise true only if the set command returns Ok. It does not open
        /// the port itself; both callers open it first.
        /// </summary>
        private static bool FcmdSetWebTestPatternState(IFactoryCommand fcmd, bool state)
        {
            var ticketResult = fcmd.SendGenerateOneTimePasscode();
            if (ticketResult == null)
            {
                return false;
            }
            if (ticketResult.IsOk == false)
            {
                return false;
            }
            ushort ticket = ticketResult.Content.Value;

            var responseCode = fcmd.SendSetWebTestPatternState(ticket, state);
            return responseCode == FactoryCommandResponseCode.Ok;
        }

        /// <summary>
        /// Catches only DrawPatternException. Other exceptions propagate, and in
        /// FetchStartupWebApiInfo its finally block still runs and closes the port.
        /// </summary>
        private static Size? WebApiGetPanelSize(IDrawPattern webapi)
        {
            try
            {
                return webapi.FetchDrawingAreaInformation().Size;
            }
            catch (DrawPatternException)
            {
                return null;
            }
        }
        #endregion
    }

    #region 例外

    /// <summary>
    /// The three standard constructors leave ProjectorIPAddress null. The constructors that take an
    /// address build a message naming the exception type and that address, and they reject a null
    /// address.
    /// </summary>
    [Serializable]
    // from https://docs.microsoft.com/en-us/dotnet/standard/exceptions/how-to-create-user-defined-exceptions
    public class DrawPatternException : Exception
    {
        public IPAddress ProjectorIPAddress { get; private set; }

        public DrawPatternException() { }
        public DrawPatternException(string message) : base(message) { }
        public DrawPatternException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Restores the address under the same key that GetObjectData writes, so the two key
        /// strings must stay identical for a round trip to keep the address.
        /// </summary>
        protected DrawPatternException(
          SerializationInfo info,
          StreamingContext context) : base(info, context)
        {
            ProjectorIPAddress = info.GetValue("ProjectorIPAddress", typeof(IPAddress)) as IPAddress;
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ProjectorIPAddress", ProjectorIPAddress);
        }

        private static string GenerateMessageFromIPAddress(IPAddress ipaddress)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} throwed from {1}.", nameof(DrawPatternException), ipaddress);
        }

        public DrawPatternException(IPAddress ipaddress)
            : base(GenerateMessageFromIPAddress(ipaddress))
        {
            ProjectorIPAddress = ipaddress ?? throw new ArgumentNullException(nameof(ipaddress));
        }

        public DrawPatternException(IPAddress ipaddress, Exception innerException)
            : base(GenerateMessageFromIPAddress(ipaddress), innerException)
        {
            ProjectorIPAddress = ipaddress ?? throw new ArgumentNullException(nameof(ipaddress));
        }
    }

    #endregion
}
