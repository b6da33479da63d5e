/*
 * Pairs a required description with a UserModel for the user details page, plus a status code that
 * starts as OK (200).
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PageUserDetailsModel : BaseModel
    {
        [NonSerialized] string _description = "";
        /// <summary>
        /// An empty description, the starting value, fails Required by default; more than 4000
        /// characters fails MaxLength.
        /// </summary>
        [Required(ErrorMessage = "Description Is Required")]
        [MaxLength(4000)]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [NonSerialized] UserModel _user = new UserModel();
        public UserModel User
        {
            get { return _user; }
            set
            {
                _user = value;
                NotifyPropertyChanged("User");
            }
        }

        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;
    }
}
