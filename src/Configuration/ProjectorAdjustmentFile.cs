/*
 * Keeps each projector's four-corner keystone and eight edge-blending values in
 * AdjustmentValueList and moves them between projectors and an XML file.
 * GetAdjustmentValueFromProjectorAsync reads the given projectors one by one on a worker task
 * through ReadValue, and only if every read succeeds does it replace the list and write it with
 * ToXml. SetAdjustmentValueToProjectorAsync sends the list, filled by FromXml or an earlier read,
 * through WriteValue to each projector whose serial number matches an entry. Both async methods
 * check the cancellation token before each projector and report progress as a whole percentage.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace MultiProjectionAutoAlignment.Configuration
{
    /// <summary>
    /// プロジェクターの調整値（4点補正、エッジブレンディング）を保存・読み込みするファイル
    /// </summary>
    public class ProjectorAdjustmentFile
    {
        /// <summary>
        /// プロジェクターごとの調整値（シリアル番号で対応付ける）
        /// </summary>
        [XmlElement("ProjectorAdjustmentValue")]
        public List<ProjectorAdjustmentValue> AdjustmentValueList { get; set; }

        /// <summary>
        /// 空のファイル内容でインスタンスを初期化します。
        /// </summary>
        public ProjectorAdjustmentFile()
        {
            // Starts empty rather than null, so SetAdjustmentValueToProjectorAsync can run before
            // FromXml; with no entries no projector matches and it returns an empty result list.
            this.AdjustmentValueList = new List<ProjectorAdjustmentValue>();
        }

        #region ファイル入出力

        /// <summary>
        /// 調整値を指定したファイルパスの XML ファイルに書き出します。
        /// </summary>
        /// <param name="path">書き出す先の XML ファイルへのパス</param>
        public void ToXml(string path)
        {
            XmlSerializerUtil.Write(path, this);
        }

        /// <summary>
        /// 調整値が格納された XML ファイルから調整値を読み込みます。
        /// </summary>
        /// <param name="path">XML ファイルのパス</param>
        public void FromXml(string path)
        {
            // Replaces the list with the one read from the file, so entries held before are
            // dropped, not merged.
            this.AdjustmentValueList = XmlSerializerUtil.Read<ProjectorAdjustmentFile>(path).AdjustmentValueList;
        }

        #endregion

        #region プロジェクターとの入出力

        /// <summary>
        /// プロジェクターから調整値を取得し、ファイルに保存します。
        /// </summary>
        /// <param name="projectors">保存対象のプロジェクター</param>
        /// <param name="path">保存先ファイルパス</param>
        /// <param name="progress">進捗</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>全プロジェクターの値を取得して保存できたら true</returns>
        /// <exception cref="FactoryCommandException">プロジェクターから応答が無い場合</exception>
        public Task<bool> GetAdjustmentValueFromProjectorAsync(Projector[] projectors, string path, IProgress<int> progress, CancellationToken token)
        {
            // The token also goes to Task.Run, so a request cancelled before the task starts skips
            // the work; a FactoryCommandException from ReadValue faults the task and leaves the
            // list and file unchanged.
            return Task.Run(() =>
            {
                // Collected locally so the shared list and the file change only after every
                // projector has been read.
                var values = new List<ProjectorAdjustmentValue>();
                for (int i = 0; i < projectors.Length; i++)
                {
                    token.ThrowIfCancellationRequested();
                    var value = ReadValue(projectors[i]);
                    if (value == null)
                    {
                        // One failed read stops the loop: later projectors are not read, and the
                        // list and file keep their earlier content.
                        return false;
                    }
                    values.Add(value);
                    // Integer percentage: with three projectors this reports 33, 66 and 100. With
                    // an empty array the loop is skipped, the list becomes empty, the file is
                    // still written and true is returned.
                    progress?.Report(100 * (i + 1) / projectors.Length);
                }
                this.AdjustmentValueList = values;
                // The list is replaced before writing, so if ToXml throws, the object already
                // holds the new values.
                ToXml(path);
                return true;
            }, token);
        }

        /// <summary>
        /// ファイルの調整値を、シリアル番号が一致するプロジェクターに設定します。
        /// </summary>
        /// <param name="projectors">登録済みのプロジェクター</param>
        /// <param name="progress">進捗</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>設定したプロジェクターの IP アドレスと成否</returns>
        public Task<List<Tuple<IPAddress, bool>>> SetAdjustmentValueToProjectorAsync(Projector[] projectors, IProgress<int> progress, CancellationToken token)
        {
            return Task.Run(() =>
            {
                var results = new List<Tuple<IPAddress, bool>>();
                // Projectors with no matching entry are skipped, get no result tuple and do not
                // count toward progress: with four projectors and two matches, progress reports 50
                // then 100.
                var targets = projectors.Where(p => this.AdjustmentValueList.Any(v => p.EqualProjectorSerialNumber(v.SerialNumber))).ToArray();
                for (int i = 0; i < targets.Length; i++)
                {
                    token.ThrowIfCancellationRequested();
                    // Cannot throw, since every target passed the same match in the filter; if
                    // several entries share a serial number, the first one in the list is used.
                    var value = this.AdjustmentValueList.First(v => targets[i].EqualProjectorSerialNumber(v.SerialNumber));
                    // A failed write is recorded as false for that address and the loop moves on
                    // to the next projector, unlike reading, which stops at the first failure.
                    results.Add(Tuple.Create(targets[i].ProjectorIPAddress, WriteValue(targets[i], value)));
                    progress?.Report(100 * (i + 1) / targets.Length);
                }
                return results;
            }, token);
        }

        /// <summary>
        /// プロジェクターから調整値を読み取ります。
        /// </summary>
        /// <returns>調整値。取得に失敗した場合は null</returns>
        private static ProjectorAdjustmentValue ReadValue(Projector projector)
        {
            var logger = LoggerFactory.GetLoggerInstance();
            IUserCommand ucmd = projector.UserCommand;
            var keystone = ucmd.SendGetFourCornerKeystoneCommand();
            // A missing response throws instead of returning null, so callers can tell a projector
            // that did not answer from one that answered with unusable values.
            if (keystone == null || keystone.ResponseCode == UserCommandResponseCode.MpaaCommunicationError)
            {
                // 応答が無いプロジェクターは呼び出し元で未チェックにする
                throw new FactoryCommandException(projector.ProjectorIPAddress, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);
            }
            // All eight reads are sent even if an earlier one fails. Indexes 0 to 3 are the top,
            // bottom, left and right widths, and 4 to 7 are the start positions in the same order,
            // matching the assignments below.
            int?[] blend =
            {
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingTopWidthCommand),
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingBottomWidthCommand),
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingLeftWidthCommand),
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingRightWidthCommand),
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingTopStartPositionCommand),
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingBottomStartPositionCommand),
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingLeftStartPositionCommand),
                UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingRightStartPositionCommand),
            };
            // A refused keystone read, missing keystone content or any single null blend value
            // makes the whole read fail; no partial value is returned.
            if (!keystone.IsOk || keystone.Content == null || blend.Any(b => b == null))
            {
                logger.LogWarning(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}] adjustment value read failure.", projector.ProjectorIPAddress));
                return null;
            }
            var value = new ProjectorAdjustmentValue
            {
                SerialNumber = projector.ProjectorSerialNumber,
                KeyStone = keystone.Content,
                EdgeblendingTopWidth = blend[0].Value,
                EdgeblendingBottomWidth = blend[1].Value,
                EdgeblendingLeftWidth = blend[2].Value,
                EdgeblendingRightWidth = blend[3].Value,
                EdgeblendingTopStart = blend[4].Value,
                EdgeblendingBottomStart = blend[5].Value,
                EdgeblendingLeftStart = blend[6].Value,
                EdgeblendingRightStart = blend[7].Value,
            };
            logger.LogInfo(value.ToString());
            return value;
        }

        /// <summary>
        /// プロジェクターに調整値を設定します。
        /// </summary>
        /// <returns>すべて設定できたら true</returns>
        private static bool WriteValue(Projector projector, ProjectorAdjustmentValue value)
        {
            // The && chain stops at the first setter that returns false, so later values are not
            // sent and the projector can be left in four-corner mode with only some values
            // changed.
            IUserCommand ucmd = projector.UserCommand;
            // 4点補正値は4点補正モードでのみ設定できる
            return UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.FourCorner)
                && UserCommandUtilities.SendSetFourCornerKeystone(ucmd, value.KeyStone)
                && UserCommandUtilities.SendSetEdgeBlendTopWidth(ucmd, value.EdgeblendingTopWidth)
                && UserCommandUtilities.SendSetEdgeBlendBottomWidth(ucmd, value.EdgeblendingBottomWidth)
                && UserCommandUtilities.SendSetEdgeBlendLeftWidth(ucmd, value.EdgeblendingLeftWidth)
                && UserCommandUtilities.SendSetEdgeBlendRightWidth(ucmd, value.EdgeblendingRightWidth)
                && UserCommandUtilities.SendSetEdgeBlendTopStartPosition(ucmd, value.EdgeblendingTopStart)
                && UserCommandUtilities.SendSetEdgeBlendBottomStartPosition(ucmd, value.EdgeblendingBottomStart)
                && UserCommandUtilities.SendSetEdgeBlendLeftStartPosition(ucmd, value.EdgeblendingLeftStart)
                && UserCommandUtilities.SendSetEdgeBlendRightStartPosition(ucmd, value.EdgeblendingRightStart);
        }

        #endregion
    }
}
