/*
 * Has the same shape as the help page model: a name, a description, a web address and link text,
 * each setter notifying by property name through NotifyPropertyChanged.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PageHoldingModel : BaseModel
    {
        /// <summary>
        /// Every field is [NonSerialized], so formatter-based serialization stores nothing from
        /// this model; after deserialization these fields are null rather than "", since
        /// initializers are not run.
        /// </summary>
        [NonSerialized]
        private string _name = "";
        [NonSerialized]
        private string _description = "";
        [NonSerialized]
        private string _webUri = "";
        [NonSerialized]
        private string _webUriText = "";

        [Display(Name = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Display(Name = "Description")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [Display(Name = "Web Uri")]
        public string WebUri
        {
            get
            {
                return _webUri;
            }
            set
            {
                _webUri = value;
                NotifyPropertyChanged("WebUri");
            }
        }

        /// <summary>
        /// WebUriText is stored independently of WebUri; neither setter updates the other.
        /// </summary>
        [Display(Name = "Web Uri Text")]
        public string WebUriText
        {
            get
            {
                return _webUriText;
            }
            set
            {
                _webUriText = value;
                NotifyPropertyChanged("WebUriText");
            }
        }

    }
}
