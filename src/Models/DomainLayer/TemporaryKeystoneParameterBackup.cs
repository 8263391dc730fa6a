/*
 * Snapshots each projector's keystone correction and later writes it back. StoreParameter takes
 * projectors whose serial numbers are not yet held, and StoreWorker reads each one's mode,
 * vertical/horizontal values and four-corner values, switching modes as needed. The
 * projector-to-values pairs build up in one array, and RestoreParameter replays it through
 * RestoreWorker. All reads and writes go through UserCommandUtilities, whose setters send nothing
 * when the target is null or already matches what the projector reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 临时边缘融合值保存的类
    /// </summary>
    public class TemporaryEdgeBlendWidthBackupParameter
    {
        /// <summary>
        /// 是否实现边缘融合
        /// </summary>
        public bool? EdgeBlendTemp
        {
            get; set;
        }

        /// <summary>
        /// 上方边缘融合的宽度
        /// </summary>
        public int? EdgeBlendWidthTopTemp
        {
            get; set;
        }

        /// <summary>
        /// 下方的边缘融合宽度
        /// </summary>
        public int? EdgeBlendWidthBottomTemp
        {
            get; set;
        }

        /// <summary>
        /// 左侧的边缘融合宽度
        /// </summary>
        public int? EdgeBlendWidthLeftTemp
        {
            get; set;
        }

        /// <summary>
        /// 右侧的边缘融合宽度
        /// </summary>
        public int? EdgeBlendWidthRightTemp
        {
            get; set;
        }
    }

    /// <summary>
    /// 保存临时梯形矫正的类
    /// </summary>
    public class TemporaryKeystoneParameterBackup
    {

        /// <summary>
        /// 构造
        /// </summary>
        public TemporaryKeystoneParameterBackup()
        {
            // Starts empty so the other methods can use the array without a null check.
            this._parameters = Array.Empty<KeyValuePair<Projector, TemporaryKeystoneBackupParameter>>();
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="parameters"></param>
        public TemporaryKeystoneParameterBackup(IEnumerable<KeyValuePair<Projector, TemporaryKeystoneBackupParameter>> parameters)
        {
            // Snapshots the sequence once; a null sequence throws. Duplicates in it are kept,
            // because only StoreParameter filters by serial number.
            _parameters = parameters.ToArray();
        }

        /// <summary>
        /// 临时保存参数列表
        /// </summary>
        private KeyValuePair<Projector, TemporaryKeystoneBackupParameter>[] _parameters;

        #region 操作方法
        /// <summary>
        /// 将临时值存储起来
        /// </summary>
        /// <param name="projectors"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void StoreParameter(IEnumerable<Projector> projectors)
        {
            if (projectors == null)
            {
                throw new ArgumentNullException(nameof(projectors));
            }

            List<Projector> newProjectors = new List<Projector>();
            foreach (Projector projector in projectors)
            {
                // A projector is queued only if its serial number matches neither one already
                // queued in this call nor a stored key, so existing snapshots are never refreshed;
                // e.g. inputs A, B, A with A stored queue only B.
                if (newProjectors.Any(b => projector.EqualProjectorSerialNumber(b)) == false &&
                    this._parameters.Any(b => projector.EqualProjectorSerialNumber(b.Key)) == false)
                {
                    newProjectors.Add(projector);
                }
            }
            // StoreWorker runs inside ToArray, so if one projector throws, _parameters keeps its
            // old value.
            this._parameters = this._parameters.Concat(newProjectors.Select(
                b => new KeyValuePair<Projector, TemporaryKeystoneBackupParameter>(b, StoreWorker(b)))
                ).ToArray();
        }

        /// <summary>
        /// 将值恢复为之前保存的参数
        /// </summary>
        public void RestoreParameter()
        {
            // Pairs are replayed in stored order and not cleared, so repeated calls resend the
            // same values; setter results are ignored.
            foreach (var pair in this._parameters)
            {
                RestoreWorker(pair.Key, pair.Value);
            }
        }


        /// <summary>
        /// 复制存储的梯形矫正参数的值
        /// </summary>
        /// <returns></returns>
        public KeyValuePair<Projector, TemporaryKeystoneBackupParameter>[] DebugCopyParameters()
        {
            // The array is new, but its parameter objects are the instances held here.
            return this._parameters.ToArray();
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// Each group of values is read only after its mode has been set, so it is taken while that
        /// mode is active.
        /// </summary>
        private static TemporaryKeystoneBackupParameter StoreWorker(Projector projector)
        {
            IUserCommand ucmd = projector.UserCommand;
            //### 保存梯形矫正参数
            TemporaryKeystoneBackupParameter para = new TemporaryKeystoneBackupParameter
            {
                KeystoneModeTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetKeystoneModeCommand),
            };
            // 切换到垂直水平梯形矫正
            UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.VerticalHorizontal);
            // 保存垂直水平梯形矫正参数
            para.VerticalKeystoneTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetVerticalKeystoneCommand);
            para.HorizontalKeystoneTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetHorizontalKeystoneCommand);

            // 切换到四角梯形矫正
            UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.FourCorner);
            // 保存四角梯形矫正参数
            para.FourCornerKeystoneTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetFourCornerKeystoneCommand);
            // 恢复存储的梯形矫正模式（避免用户突然看到图像出现不同的梯形矫正调整结果）
            UserCommandUtilities.SendSetKeystoneMode(ucmd, para.KeystoneModeTemp);
            // If the first mode read gave null, the final mode set sends nothing and the projector
            // stays in FourCorner mode.
            return para;
        }
        /// <summary>
        /// Writes in the same mode order as StoreWorker, then ends on the saved mode; a null saved
        /// value is skipped without sending.
        /// </summary>
        private static void RestoreWorker(Projector projector, TemporaryKeystoneBackupParameter param)
        {
            IUserCommand ucmd = projector.UserCommand;
            UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.VerticalHorizontal);
            UserCommandUtilities.SendSetVerticalKeystone(ucmd, param.VerticalKeystoneTemp);
            UserCommandUtilities.SendSetHorizontalKeystone(ucmd, param.HorizontalKeystoneTemp);

            UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.FourCorner);
            UserCommandUtilities.SendSetFourCornerKeystone(ucmd, param.FourCornerKeystoneTemp);

            UserCommandUtilities.SendSetKeystoneMode(ucmd, param.KeystoneModeTemp);
        }
        #endregion
    }

    /// <summary>
    /// 临时保存的梯形矫正参数
    /// </summary>
    public class TemporaryKeystoneBackupParameter
    {
        /// <summary>
        /// 梯形矫正的模式
        /// </summary>
        public KeystoneMode? KeystoneModeTemp
        {
            // Null when the get response was null; SendGetCommand does not check IsOk, so a non-OK
            // response still yields its Content.
            get;set;
        }

        /// <summary>
        /// 垂直梯形矫正的参数
        /// </summary>
        public int? VerticalKeystoneTemp
        {
            get;set;
        }

        /// <summary>
        /// 水平梯形矫正的参数
        /// </summary>
        public int? HorizontalKeystoneTemp
        {
            get;set;
        }

        /// <summary>
        /// 四角梯形矫正的参数
        /// </summary>
        public FourCornerKeystone FourCornerKeystoneTemp
        {
            get;set;
        }
    }
}
