using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The base of the interaction controllers of point-based objects: keeps the interaction areas, takes an
    /// interaction (its locations in object coordinates) and lets the subclass change the points of the object.
    /// </summary>
    public abstract class PointBasedObjectInteractionControllerBase : IInteractionController
    {
        IPointBasedInteractiveObject interactiveObject;
        List<InteractionArea> interactionAreaList = new List<InteractionArea>();
        InteractionArea focusedInteractionArea;
        bool isInteracting;
        bool isActivated;
        PointF[] initialPoints;

        protected PointBasedObjectInteractionControllerBase(IPointBasedInteractiveObject interactiveObject)
        {
            this.interactiveObject = interactiveObject;
        }

        /// <summary>
        /// Gets the object the controller changes.
        /// </summary>
        protected IPointBasedInteractiveObject InteractiveObject
        {
            get { return interactiveObject; }
        }

        /// <summary>
        /// Gets the interaction areas of the controller.
        /// </summary>
        protected List<InteractionArea> InteractionAreaList
        {
            get { return interactionAreaList; }
        }

        public ReadOnlyCollection<InteractionArea> InteractionAreas
        {
            get { return interactionAreaList.AsReadOnly(); }
        }

        public bool IsInteracting
        {
            get { return isInteracting; }
        }

        public bool IsVisible
        {
            get { return interactiveObject.IsVisible; }
        }

        public bool IsActivated
        {
            get { return isActivated; }
        }

        public InteractionArea FocusedInteractionArea
        {
            get { return focusedInteractionArea; }
        }

        /// <summary>
        /// Returns a copy of the points of the object.
        /// </summary>
        protected PointF[] GetTransformationPoints()
        {
            PointF[] points = new PointF[interactiveObject.PointCount];
            interactiveObject.CopyPointsTo(points);
            return points;
        }

        /// <summary>
        /// Gives the object new points.
        /// </summary>
        protected void SetTransformationPoints(PointF[] points)
        {
            interactiveObject.SetPoints(points);
        }

        /// <summary>
        /// Moves all points of the object by the way the mouse went since the drag started (a move only while canMove is set).
        /// </summary>
        protected void MoveTransformationPoints(InteractionEventArgs args, bool canMove)
        {
            if ((args.Action & InteractionAreaAction.Begin) != 0)
                initialPoints = GetTransformationPoints();
            if ((args.Action & InteractionAreaAction.Move) == 0 || initialPoints == null || !canMove)
                return;
            float dx = args.Location.X - args.StartLocation.X;
            float dy = args.Location.Y - args.StartLocation.Y;
            PointF[] points = new PointF[initialPoints.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(initialPoints[i].X + dx, initialPoints[i].Y + dy);
            SetTransformationPoints(points);
        }

        /// <summary>
        /// Changes the object for an interaction.
        /// </summary>
        protected abstract void PerformInteraction(InteractionEventArgs args);

        /// <summary>
        /// Places the interaction areas for the viewer; areas that do not follow the object stay where they are.
        /// </summary>
        public virtual void UpdateInteractionAreas(ImageViewer viewer)
        {
        }

        public void OnInteraction(InteractionEventArgs args)
        {
            focusedInteractionArea = args.Area;
            if ((args.Action & InteractionAreaAction.Begin) != 0)
                isInteracting = true;
            PerformInteraction(args);
            if (Interaction != null)
                Interaction(this, args);
            if (args.InteractionFinished || (args.Action & (InteractionAreaAction.End | InteractionAreaAction.Cancel)) != 0)
            {
                isInteracting = false;
                if (InteractionFinished != null)
                    InteractionFinished(this, args);
            }
        }

        /// <summary>
        /// Drops the state of an interaction in progress.
        /// </summary>
        public virtual void Reset()
        {
            isInteracting = false;
            initialPoints = null;
        }

        public void OnActivate(UserInteractionVisualTool visualTool)
        {
            isActivated = true;
        }

        public void OnDeactivate(UserInteractionVisualTool visualTool)
        {
            isActivated = false;
            Reset();
        }

        public event EventHandler<InteractionEventArgs> Interaction;

        public event EventHandler<InteractionEventArgs> InteractionFinished;
    }
}
