/*
 * Represents one menu within a pre-order: its id, name, the products on it, free-text notes and a
 * selection flag, each setter notifying by property name through NotifyPropertyChanged. Instances
 * sit in PagePreOrderDetailMenuModel.MenuList, which gives a page, then menus, then products
 * hierarchy.
 */
using System;
using System.Collections.ObjectModel;

namespace MealPreOrder.Shared.Models
{
    public class PreOrderMenuData : BaseModel
    {
        /// <summary>
        /// MenuID defaults to 0 and IsSelected to false until they are set.
        /// </summary>
        [NonSerialized]
        private int _menuID;
        [NonSerialized]
        private string _name = "";
        /// <summary>
        /// The product list starts empty rather than null; adding or removing items raises the
        /// collection's own events, and only assigning a new collection notifies "MenuProductList".
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PreOrderMenuProductData> _menuProductList = new ObservableCollection<PreOrderMenuProductData>();
        [NonSerialized]
        private string _notes = "";
        [NonSerialized]
        private bool _isSelected;

        public int MenuID
        {
            get
            {
                return _menuID;
            }
            set
            {
                _menuID = value;
                NotifyPropertyChanged("MenuID");
            }
        }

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

        public ObservableCollection<PreOrderMenuProductData> MenuProductList
        {
            get
            {
                return _menuProductList;
            }
            set
            {
                _menuProductList = value;
                NotifyPropertyChanged("MenuProductList");
            }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
                NotifyPropertyChanged("Notes");
            }
        }

        /// <summary>
        /// Setting IsSelected on one menu does not change its sibling entries; any single-selection
        /// rule has to be kept by the code that sets the flag.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

    }
}
