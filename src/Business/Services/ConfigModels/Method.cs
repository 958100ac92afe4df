/*
 * Binds the name and manager XML attributes to string properties for XmlSerializer. Either
 * property stays null when its attribute is missing from the element.
 */
using System.Xml.Serialization;
namespace Quasaren.Core.Business.Services.ConfigModels
{
    public class Method
    {
        private string _name;
        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _manager;
        [XmlAttribute("manager")]
        public string Manager 
        {
            get { return _manager; }
            set { _manager = value; }
        }

    }
}
