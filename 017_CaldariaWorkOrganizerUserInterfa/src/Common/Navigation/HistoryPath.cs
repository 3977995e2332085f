/*
 * Describes one entry of the navigation history: the region and view type that were shown, plus
 * the view type and object that started the navigation. NavigationManager pushes these onto its
 * back and forward stacks and later reads them to restore a view. Two entries count as equal when
 * region, view type and source view type match. The view objects are ignored, so repeated visits
 * of the same view from the same panel type are treated as one stack entry.
 */
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation
{
    public class HistoryPath
    {
        #region construction
        public HistoryPath(Enums.RegionName viewTypeRegionName, Type viewType, Type sourceViewType, object viewObject, object sourceViewObject)
        {
            ViewTypeRegionName = viewTypeRegionName;
            ViewType = viewType;
            SourceViewType = sourceViewType;
            SourceViewObject = sourceViewObject;
            ViewObject = viewObject;
        }
        #endregion
        #region properties

        /// <summary>
        /// Sets the ViewTypeRegionName
        /// </summary>
        public Enums.RegionName ViewTypeRegionName { get; set; }

        /// <summary>
        /// Sets the ViewType
        /// </summary>
        public Type ViewType { get; set; }

        public object SourceViewObject { get; set; }

        public object ViewObject { get; set; }
        /// <summary>
        /// If Viewtype is command panel user control.
        /// </summary>
        public bool ViewTypeIsCommandPanel 
        {
            get
            {
                if (this.ViewObject != null)
                {
                    // True only when the shown object itself implements ICommandPanelBaseVM; a
                    // null object gives false.
                    return this.ViewObject is ViewModels.CommandPanels.ICommandPanelBaseVM;
                }
                return false;
            }
        }
        /// <summary>
        /// Sets the SourceViewType
        /// </summary>
        public Type SourceViewType { get; set; }
       
        /// <summary>
        /// Determines fasle if source view type ist not a command panel
        /// </summary>
        public bool SourceViewTypeIsCommandPanel
        {
            get
            {
                // Reading this getter also sets SourceViewTypeRegionName to the command panel
                // region, whatever the result. NavigateToView relies on that, because the
                // constructor never sets the source region.
                SourceViewTypeRegionName = Enums.RegionName.CommandPanelRegion;
                if(SourceViewObject != null)
                {
                    return SourceViewObject is ViewModels.CommandPanels.ICommandPanelBaseVM;
                }
                return false;
                           
            }
        }
        
        /// <summary>
        /// Sets the SourceViewTypeRegionName
        /// </summary>
        public Enums.RegionName SourceViewTypeRegionName { get; set; }

        #endregion
        #region member
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var other = obj as HistoryPath;

            if (other == null)
                return false;

            return this.ViewTypeRegionName == other.ViewTypeRegionName && this.ViewType == other.ViewType && this.SourceViewType == other.SourceViewType ;
        }

        public bool Equals(HistoryPath historyPath)
        {
          
            if (historyPath == null)
                return false;

            return this.ViewTypeRegionName == historyPath.ViewTypeRegionName && this.ViewType == historyPath.ViewType && this.SourceViewType == historyPath.SourceViewType ;
        }

        public override int GetHashCode()
        {
            // Hashes the same three members that Equals compares, so equal entries get equal
            // hashes; a null source type contributes 0.
            return ViewTypeRegionName.GetHashCode() ^ ViewType.GetHashCode() ^ (SourceViewType?.GetHashCode() ?? 0);
        }
        #endregion
    }
}
