/*
 * Reads an engine result file and turns it into log entries and, when the engine reports it cannot
 * continue, an AutoAlignmentException. All warnings are logged first, each in the language chosen
 * from the current UI culture. Then, if CAN_CONTINUE is false, the first Error message is logged
 * and thrown, or a generic failure message from LanguageResource is thrown when there is no Error
 * message. A result that can continue returns normally, whatever warnings it had.
 */
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Utilities;
using System.Resources;
using System.Globalization;

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching
{
    public static class ResultXml
    {
        public static void Read(string filePath)
        {
            var data = XmlSerializerUtil.Read<RESULT>(filePath);

            // Without MESSAGES there is nothing to log, but an engine that cannot continue still
            // fails.
            if (data.MESSAGES == null)
            {
                if (!data.CAN_CONTINUE)
                {
                    throw new AutoAlignmentException(LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage);
                }
                return;
            }

            var ci = System.Globalization.CultureInfo.CurrentUICulture;
            var logger = LoggerFactory.GetLoggerInstance();
            // TYPE is compared case-sensitively, so only messages typed exactly "Warning" are
            // logged here.
            foreach (var message in data.MESSAGES.Where(m => m.TYPE == "Warning"))
            {
                // The culture name must match exactly: "ja-JP" picks JAPANESE and "zh-CN" picks
                // CHINESE. Any other name, such as "ja" or "zh-TW", falls back to ENGLISH.
                switch(ci.Name)
                {
                    case "ja-JP":
                        logger.LogWarning($"{message.JAPANESE}  [{message.ID}] {message.FUNC}({message.LINE})");
                        break;
                    case "zh-CN":
                        logger.LogWarning($"{message.CHINESE}  [{message.ID}] {message.FUNC}({message.LINE})");
                        break;
                    default:
                        logger.LogWarning($"{message.ENGLISH}  [{message.ID}] {message.FUNC}({message.LINE})");
                        break;
                }
            }

            // Errors are examined only when the engine stops; with CAN_CONTINUE true, Error
            // messages are neither logged nor thrown.
            if (!data.CAN_CONTINUE)
            {
                // Each case throws, so only the first error is logged; when no error message is
                // present, the engine's failure is reported without one.
                foreach (var message in data.MESSAGES.Where(m => m.TYPE == "Error"))
                {
                    switch(ci.Name)
                    {
                        case "ja-JP":
                            logger.LogError($"{message.JAPANESE}  [{message.ID}] {message.FUNC}({message.LINE})");
                            throw new AutoAlignmentException(message.JAPANESE);
                        case "zh-CN":
                            logger.LogError($"{message.CHINESE}  [{message.ID}] {message.FUNC}({message.LINE})");
                            throw new AutoAlignmentException(message.CHINESE);
                        default:
                            logger.LogError($"{message.ENGLISH}  [{message.ID}] {message.FUNC}({message.LINE})");
                            throw new AutoAlignmentException(message.ENGLISH);
                    }
                }
                throw new AutoAlignmentException(LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage);
            }
        }
    }
}
