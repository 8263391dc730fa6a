/*
 * Saves the keystone correction on every non-reference projector before automatic alignment,
 * resets it, and puts the saved values back afterwards. KeystoneParamKeepAndReset reads each
 * projector's keystone mode, records the four-corner or vertical/horizontal values in one of two
 * dictionaries keyed by projector, and sets them to origin or zero. KeystoneParamReturn replays
 * those dictionaries. The two calls must be made in that order on the same instance, since the
 * saved values live only in these fields.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System;
using System.Linq;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// キーストーン操作クラス
    /// </summary>
    public class KeystoneControl
    {
        /// <summary>
        /// 映像歪み自動補正からキーストーン補正コマンドが成功したとき、
        /// キーストーン値を保存するディクショナリ
        /// </summary>
        private Dictionary<Projector, FourCornerKeystone> _fourCornerKeystoneParamList;

        /// <summary>
        /// 映像歪み自動補正から垂直／水平キーストーン補正コマンドが成功したとき、
        /// キーストーン値を保存するディクショナリ
        /// </summary>
        private Dictionary<Projector, IEnumerable<int>> _verticalHorizontalKeystoneParamList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public KeystoneControl()
            : this(new Dictionary<Projector, FourCornerKeystone>(), new Dictionary<Projector, IEnumerable<int>>())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="testKeystoneParamList">テスト用</param>
        /// <param name="testVerticalHorizontalKeystoneParamList">テスト用</param>
        public KeystoneControl(Dictionary<Projector, FourCornerKeystone> testKeystoneParamList, Dictionary<Projector, IEnumerable<int>> testVerticalHorizontalKeystoneParamList)
        {
            // This constructor lets callers supply both dictionaries, and null for either one is
            // rejected.
            _fourCornerKeystoneParamList = testKeystoneParamList ?? throw new ArgumentNullException(nameof(testKeystoneParamList));
            _verticalHorizontalKeystoneParamList = testVerticalHorizontalKeystoneParamList ?? throw new ArgumentNullException(nameof(testVerticalHorizontalKeystoneParamList));
        }

        /// <summary>
        /// 事前にキーストーン値を退避し、キーストーン値を初期化する
        /// </summary>
        /// <param name="projectors">プロジェクターリスト</param>
        public void KeystoneParamKeepAndReset(IEnumerable<Projector> projectors, Projector referenceProjector)
        {
            if (projectors == null)
            {
                throw new ArgumentNullException(nameof(projectors));
            }
            if (referenceProjector == null)
            {
                throw new ArgumentNullException(nameof(referenceProjector));
            }

            // Earlier saves are discarded, so only the values from the latest call can be
            // restored.
            _fourCornerKeystoneParamList.Clear();
            _verticalHorizontalKeystoneParamList.Clear();

            // The reference projector, matched by serial number, is skipped and keeps its
            // keystone.
            foreach (var projector in projectors.Where(pj => !pj.EqualProjectorSerialNumber(referenceProjector)))
            {
                var userCommands = projector.UserCommand;

                var keystoneModeResponse = userCommands.SendGetKeystoneModeCommand();
                // As with the value reads below, a projector whose mode cannot be read is neither
                // saved nor reset. Only FourCorner and VerticalHorizontal are saved and reset, and
                // any other mode is left as it is.
                if (!keystoneModeResponse.IsOk)
                {
                    continue;
                }
                switch (keystoneModeResponse.Content!.Value)
                {
                    case KeystoneMode.FourCorner:
                        // Dictionary.Add throws ArgumentException if the same projector key is
                        // already stored, for example when the list holds a projector twice.
                        var fourCornerResponse = userCommands.SendGetFourCornerKeystoneCommand();
                        if (!fourCornerResponse.IsOk)
                        {
                            break;
                        }
                        // 送信したキーストーン値を保持する
                        _fourCornerKeystoneParamList.Add(projector, fourCornerResponse.Content);
                        // The origin is sent only after the current value has been recorded; the
                        // result of the set command is not checked.
                        userCommands.SendSetFourCornerKeystoneCommand(FourCornerKeystone.Origin);
                        break;
                    case KeystoneMode.VerticalHorizontal:
                        var responseV = userCommands.SendGetVerticalKeystoneCommand();
                        if (!responseV.IsOk)
                        {
                            break;
                        }
                        var responseH = userCommands.SendGetHorizontalKeystoneCommand();
                        if (!responseH.IsOk)
                        {
                            break;
                        }
                        // 送信したキーストーン値を保持する
                        _verticalHorizontalKeystoneParamList.Add(projector, new List<int> { responseV.Content!.Value, responseH.Content!.Value });
                        // Values are stored as vertical then horizontal. Both axes are set to 0
                        // only when both reads succeeded.
                        userCommands.SendSetVerticalKeystoneCommand(0);
                        userCommands.SendSetHorizontalKeystoneCommand(0);
                        break;
                    // QuickCornerはプロジェクターメニュー等で切り替えた時だけ。今回ここには来ない想定
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 事前に退避させておいたキーストーン値を戻す
        /// </summary>
        /// <param name="projectors">プロジェクターリスト</param>
        public void KeystoneParamReturn(IEnumerable<Projector> projectors, Projector referenceProjector)
        {
            if (projectors == null)
            {
                throw new ArgumentNullException(nameof(projectors));
            }
            if (referenceProjector == null)
            {
                throw new ArgumentNullException(nameof(referenceProjector));
            }

            // 事前に保持した四隅補正のキーストーン値に戻す
            foreach (var keystoneParam in _fourCornerKeystoneParamList)
            {
                // Restoration follows the projectors saved as keys, not the projectors argument.
                // The dictionaries are not cleared, so a second call sends the same values again.
                keystoneParam.Key.UserCommand.SendSetFourCornerKeystoneCommand(keystoneParam.Value);
            }
            // 事前に保持した垂直／水平のキーストーン値に戻す
            foreach (var keystoneParam in _verticalHorizontalKeystoneParamList)
            {
                var userCommands = keystoneParam.Key.UserCommand;
                // Index 0 holds the saved vertical value and index 1 the horizontal one, in the
                // order KeystoneParamKeepAndReset stored them.
                userCommands.SendSetVerticalKeystoneCommand(keystoneParam.Value.ElementAt(0));
                userCommands.SendSetHorizontalKeystoneCommand(keystoneParam.Value.ElementAt(1));
            }
        }
    }
}
