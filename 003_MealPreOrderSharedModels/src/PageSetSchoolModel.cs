/*
 * Holds the school setup page: an ID, a required ConfigDataModel, validity and enabled flags, and
 * the school's name, description and web address. Every wrapped setter stores its value and calls
 * NotifyPropertyChanged with the property's name. Only ConfigData, IsSchoolValid and IsEnabled
 * (along with ID) have fields without NonSerialized, so runtime serialization keeps them and drops
 * the three text fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PageSetSchoolModel : BaseModel
    {
        public int ID { get; set; }

        /// <summary>
        /// Starts as a new ConfigDataModel, so Required passes until something assigns null to
        /// ConfigData.
        /// </summary>
        ConfigDataModel _configData = new ConfigDataModel();
        [Required]
        public ConfigDataModel ConfigData
        {
            get { return _configData; }
            set
            {
                _configData = value;
                NotifyPropertyChanged("ConfigData");
            }
        }

        /// <summary>
        /// IsSchoolValid and IsEnabled both start false and are independent; nothing in this class
        /// sets them from ConfigData.
        /// </summary>
        bool _isSchoolValid = false;
        public bool IsSchoolValid
        {
            get { return _isSchoolValid; }
            set
            {
                _isSchoolValid = value;
                NotifyPropertyChanged("IsSchoolValid");
            }
        }

        bool _isEnabled = false;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }

        [NonSerialized] string _name = "";
        [Display(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [NonSerialized] string _description = "";
        [Display(Name = "Description")]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Stored as plain text that starts empty, with no URI format check in the setter.
        /// </summary>
        [NonSerialized] string _webUri = "";
        [Display(Name = "Web Uri")]
        public string WebUri
        {
            get { return _webUri; }
            set
            {
                _webUri = value;
                NotifyPropertyChanged("WebUri");
            }
        }
    }
}
