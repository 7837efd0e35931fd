using System.Collections.Generic;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction.GraphicObjects;

namespace Vintasoft.Imaging.UI.VisualTools.GraphicObjects
{
	/// <summary>
	/// Represents a tool that helps you to interactively work with graphic objects within Vintasoft.Imaging.UI.ImageViewer.
	/// </summary>
	public class GraphicObjectTool : UserInteractionVisualTool
	{
		#region Fields

		/// <summary>
		/// Graphic objects are stored in this master collection so they can be exposed through a
		/// typed list while it mirrors changes into the tool items.
		/// </summary>
		MasterCollection<GraphicObject> _graphicObjectCollection = new MasterCollection<GraphicObject>();

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicObjectTool"/> class.
		/// </summary>
		public GraphicObjectTool()
		{
			// Links the tool Items as a slave of the master collection, so objects added through
			// GraphicObjectCollection are also reflected in Items.
			_graphicObjectCollection.AddSlaveCollection(Items);
		}

		#endregion



		#region Prorerties

		/// <summary>
		/// Gets a list that contains graphic objects.
		/// </summary>
		public IList<GraphicObject> GraphicObjectCollection
		{
			get
			{
				return _graphicObjectCollection;
			}
		}

		#endregion
	}
}
