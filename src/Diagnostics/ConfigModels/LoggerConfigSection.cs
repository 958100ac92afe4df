/*
 * Reads the logger settings from the application configuration. The section registered under this
 * class's full type name is passed to Create, which XML-deserializes the section's inner XML into
 * a LogConfigProperty. Default loads and caches that result on first access. It falls back to a
 * new LogConfigProperty when the section is missing or yields another type.
 */
using System.Configuration;
using System.Xml;
using Quasaren.Core.Runtime.Serialization;

namespace Quasaren.Core.Diagnostics.ConfigModels
{
    public class LoggerConfigSection : IConfigurationSectionHandler
    {
        /// <summary>
        /// 使用 XML 格式记录日志
        /// </summary>
        public const string LogType_Xml = "xml";

        /// <summary>
        /// 使用文本格式记录日志
        /// </summary>
        public const string LogType_Text = "txt";


        /// <summary>
        /// 从配置文件中读取 Logger 节点下的内容
        /// </summary>
        public static LogConfigProperty Default
        {
            get
            {
                if (_config == null)
                {
                    object obj = System.Configuration.ConfigurationManager.GetSection(typeof(LoggerConfigSection).FullName);
                    // The as cast gives null both for a missing section and for an object of
                    // another type, and the next check covers both cases.
                    _config = obj as LogConfigProperty;

                    if (_config == null)
                    {
                        _config = new LogConfigProperty();
                    }
                }

                return _config;
            }
        }

        #region IConfigurationSectionHandler 成员

        /// <summary>
        /// 创建一个对象
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            // Only the inner XML is deserialized, so attributes on the section element itself are
            // not read.
            return SerializationHelper.XmlDeserializeFromString<LogConfigProperty>(section.InnerXml);
        }

        #endregion

        private static LogConfigProperty _config = null;
    }
}
