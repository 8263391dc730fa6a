using System;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 包含用于获取的方法
    /// </summary>
    public static class UserCommandUtilities
    {
        #region 获取值
        /// <summary>
        /// 发送获取指令
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="userCommand"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static T SendGetCommand<T>(Func<UserCommandResponse<T>> userCommand) where T : class
        {
            // A null delegate is a caller error, so it throws rather than returning null like a
            // failed read.
            if (userCommand == null)
            {
                throw new ArgumentNullException(nameof(userCommand));
            }
            // Runs the command synchronously. The response's IsOk is not checked here, so whatever
            // Content a failed response carries is passed through.
            UserCommandResponse<T> response = userCommand();
            // Null comes back either when no response was received or when the response had no
            // content. Callers cannot tell these cases apart.
            return response == null ? null : response.Content;
        }

        /// <summary>
        /// 发送获取指令
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="userCommand"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static T? SendGetCommand<T>(Func<UserCommandResponse<T?>> userCommand) where T : struct
        {
            // Same contract as the reference-type overload. This one serves nullable value types
            // such as bool?, int? and the mode enums.
            if (userCommand == null)
            {
                throw new ArgumentNullException(nameof(userCommand));
            }
            UserCommandResponse<T?> response = userCommand();
            // Returns null when the response is null. Otherwise returns Content, which may itself
            // be null.
            return response == null ? null : response.Content;
        }


        /// <summary>
        /// 尝试设定某个值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="getter"></param>
        /// <param name="setter"></param>
        /// <returns></returns>
        private static bool SendSetValue<T>(T? value, Func<UserCommandResponse<T?>> getter, Func<T, UserCommandResponseCode> setter) where T : struct
        {
            // A null target means "leave unchanged". It returns false without contacting the
            // projector at all.
            if (value == null) { return false; }
            // The current value is read first, so the set command is sent only when the value
            // would actually change.
            UserCommandResponse<T?> response = getter();
            // If the current value cannot be read, nothing is written and the call reports
            // failure.
            if (response == null || response.IsOk == false) { return false; }

            // Nullable Equals is false when Content is null, so an empty read still leads to a
            // set. For example, a current value of 5 with a target of 5 returns true and sends no
            // set command.
            if (response.Content.Equals(value.Value))
            {
                // 修改前和当前的相同
                return true;
            }

            // Only UserCommandResponseCode.Ok counts as success. Any other code makes the call
            // return false.
            UserCommandResponseCode result = setter(value.Value);
            if (result != UserCommandResponseCode.Ok)
            {
                return false;    // 修改失败
            }
            return true;
        }

        /// <summary>
        /// 尝试设定某个值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="getter"></param>
        /// <param name="setter"></param>
        /// <returns></returns>
        private static bool SendSetValue<T>(T value, Func<UserCommandResponse<T>> getter, Func<T, UserCommandResponseCode> setter) where T : class
        {
            // A null target means "leave unchanged" and returns false without sending anything.
            if (value == null) { return false; }
            // Reads before writing, so an unchanged value costs one get command and no set
            // command.
            UserCommandResponse<T> response = getter();
            if (response == null || response.IsOk == false) { return false; }

            // Equality uses T's own Equals, so whether an unchanged value is detected depends on
            // how T defines equality.
            if (response.Content.Equals(value))
            {
                // 修改前和当前的相同
                return true;
            }

            // Reached only when the read succeeded and the value differs from the target.
            UserCommandResponseCode result = setter(value);
            if (result != UserCommandResponseCode.Ok)
            {
                return false;    // 修改失败
            }
            return true;
        }

        /// <summary>
        /// 设定黑幕状态
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value">需要设定的黑幕状态</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetBlank(IUserCommand ucmd, bool? value)
        {
            // Each public setter below validates ucmd itself, because SendSetValue does not check
            // it.
            if (ucmd == null)
            {
                throw new ArgumentNullException(nameof(ucmd));
            }
            // The method groups bind to ucmd now, so the get and set commands go to this one
            // projector. This returns true also when the projector was already in the requested
            // blank state.
            return SendSetValue(value, ucmd.SendGetBlankCommand, ucmd.SendSetBlankCommand);
        }

        /// <summary>
        /// 设定Freeze状态
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value">真：freeze</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetFreeze(IUserCommand ucmd, bool? value)
        {
            // Like the other setters, true means the projector ends in the requested state,
            // whether or not a command was sent.
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetFreezeCommand, ucmd.SendSetFreezeCommand);
        }

        /// <summary>
        /// 设置边缘融合的开关状态
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value">真：打开边缘融合</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendingEnabled(IUserCommand ucmd, bool? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingEnabledCommand, ucmd.SendSetEdgeBlendingEnabledCommand);
        }

        /// <summary>
        /// 设定中间对焦部分的开关状态
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value">真：使用中间对焦</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetMarginalFocusEnabled(IUserCommand ucmd, bool? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetMarginalFocusEnabledCommand, ucmd.SendSetMarginalFocusEnabledCommand);
        }

        /// <summary>
        /// 设置边缘融合左边的宽度
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendLeftWidth(IUserCommand ucmd, int? value)
        {
            // A null width is treated as "no change" and reported as false. Callers can therefore
            // pass an unread backup value directly.
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingLeftWidthCommand, ucmd.SendSetEdgeBlendingLeftWidthCommand);
        }

        /// <summary>
        /// 设置边缘融合右边的宽度
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendRightWidth(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingRightWidthCommand, ucmd.SendSetEdgeBlendingRightWidthCommand);
        }

        /// <summary>
        /// 设定上边缘融合宽度
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendTopWidth(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingTopWidthCommand, ucmd.SendSetEdgeBlendingTopWidthCommand);
        }

        /// <summary>
        /// 设定下边缘融合宽度
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendBottomWidth(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingBottomWidthCommand, ucmd.SendSetEdgeBlendingBottomWidthCommand);
        }

        /// <summary>
        /// 设定上边缘融合宽度改变开始的位置
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendTopStartPosition(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingTopStartPositionCommand, ucmd.SendSetEdgeBlendingTopStartPositionCommand);
        }

        /// <summary>
        /// 设定下边缘融合宽度改变开始的位置
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendBottomStartPosition(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingBottomStartPositionCommand, ucmd.SendSetEdgeBlendingBottomStartPositionCommand);
        }

        /// <summary>
        /// 设定左边缘融合宽度改变开始的位置
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendLeftStartPosition(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingLeftStartPositionCommand, ucmd.SendSetEdgeBlendingLeftStartPositionCommand);
        }

        /// <summary>
        /// 设定右边缘融合宽度改变开始的位置
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetEdgeBlendRightStartPosition(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetEdgeBlendingRightStartPositionCommand, ucmd.SendSetEdgeBlendingRightStartPositionCommand);
        }

        /// <summary>
        /// 设定锐度
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetSharpness(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetSharpnessCommand, ucmd.SendSetSharpnessCommand);
        }

        /// <summary>
        /// 设定垂直梯形矫正参数
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetVerticalKeystone(IUserCommand ucmd, int? value)
        {
            // A null backup value makes this a no-op that returns false. The keystone restore
            // relies on this to skip values it could not read.
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetVerticalKeystoneCommand, ucmd.SendSetVerticalKeystoneCommand);
        }

        /// <summary>
        /// 设定水平梯形矫正参数
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetHorizontalKeystone(IUserCommand ucmd, int? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetHorizontalKeystoneCommand, ucmd.SendSetHorizontalKeystoneCommand);
        }

        /// <summary>
        /// 设定梯形矫正的模式
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetKeystoneMode(IUserCommand ucmd, KeystoneMode? value)
        {
            // Switching the mode changes which keystone parameters the projector exposes. The
            // store and restore helpers call this before reading or writing each group.
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetKeystoneModeCommand, ucmd.SendSetKeystoneModeCommand);
        }

        /// <summary>
        /// 设定信号输入的模式
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetInputSource(IUserCommand ucmd, InputSourceMode? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetInputSourceCommand, ucmd.SendSetInputSourceCommand);
        }

        /// <summary>
        /// 设定输入的图像信号的模式
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetImageMode(IUserCommand ucmd, ImageMode? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetImageModeCommand, ucmd.SendSetImageModeCommand);
        }

        /// <summary>
        /// 设定 Dynamic Contrast 模式
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetDynamicContrastMode(IUserCommand ucmd, DynamicContrastMode? value)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetDynamicContrastModeCommand, ucmd.SendSetDynamicContrastModeCommand);
        }

        /// <summary>
        /// 发送获取和设定Test Pattern
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <param name="wait">等待命令完成</param>
        /// <returns></returns>
        public static bool SendSetTestPattern(IUserCommand ucmd, TestPatternMode? value, bool wait)
        {
            // Unlike the other setters, this one has no ArgumentNullException doc, but it throws
            // the same way.
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            // The lambda captures wait and adapts the two-argument set command to the
            // single-argument setter that SendSetValue expects.
            return SendSetValue(value, ucmd.SendGetTestPatternCommand,
                b => ucmd.SendSetTestPatternCommand(b, wait));
        }

        /// <summary>
        /// 强行发送Set指令设定Test Pattern的状态
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <param name="wait">等待指令发送完成</param>
        /// <returns></returns>
        public static bool ForceSendSetTestPattern(IUserCommand ucmd, TestPatternMode? value, bool wait)
        {
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }

            // Blank and freeze are turned off first so the pattern is visible once set. Their
            // results are ignored, and a failure here does not stop the pattern change.
            SendSetBlank(ucmd, false);
            SendSetFreeze(ucmd, false);

            // Unlike SendSetTestPattern, the set command is sent whatever the projector reports.
            // A null target, as there, leaves the pattern unchanged and returns false.
            return value != null && ucmd.SendSetTestPatternCommand(value.Value, wait) == UserCommandResponseCode.Ok;
        }

        /// <summary>
        /// 设置四角校正
        /// </summary>
        /// <param name="ucmd"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool SendSetFourCornerKeystone(IUserCommand ucmd, FourCornerKeystone value)
        {
            // This uses the reference-type overload, so equality is FourCornerKeystone's Equals.
            if (ucmd == null) { throw new ArgumentNullException(nameof(ucmd)); }
            return SendSetValue(value, ucmd.SendGetFourCornerKeystoneCommand, ucmd.SendSetFourCornerKeystoneCommand);
        }
        #endregion
    }
}
