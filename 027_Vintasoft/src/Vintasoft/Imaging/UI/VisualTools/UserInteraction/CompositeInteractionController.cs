using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interaction controller made of several controllers: their interaction areas are listed in the order of the
    /// controllers (the first controller's areas come first), and an interaction goes to the controller whose area
    /// it is.
    /// </summary>
    public class CompositeInteractionController : IInteractionController
    {
        IInteractionController[] controllers;
        IInteractionController focusedController;

        /// <summary>
        /// Every child's Interaction and InteractionFinished events are passed on with this
        /// composite as the sender. With an empty array there are no areas, every flag is false and
        /// interactions are ignored.
        /// </summary>
        public CompositeInteractionController(params IInteractionController[] controllers)
        {
            this.controllers = controllers;
            foreach (IInteractionController controller in controllers)
            {
                controller.Interaction += new EventHandler<InteractionEventArgs>(controller_Interaction);
                controller.InteractionFinished += new EventHandler<InteractionEventArgs>(controller_InteractionFinished);
            }
        }

        public ReadOnlyCollection<InteractionArea> InteractionAreas
        {
            get
            {
                // A new list is built on each call in controller order, so an area's position
                // follows its controller's place in the array.
                List<InteractionArea> areas = new List<InteractionArea>();
                foreach (IInteractionController controller in controllers)
                    areas.AddRange(controller.InteractionAreas);
                return areas.AsReadOnly();
            }
        }

        /// <summary>
        /// True while any child is interacting. IsVisible and IsActivated below follow the same
        /// any-child rule.
        /// </summary>
        public bool IsInteracting
        {
            get
            {
                foreach (IInteractionController controller in controllers)
                    if (controller.IsInteracting)
                        return true;
                return false;
            }
        }

        public virtual bool IsVisible
        {
            get
            {
                foreach (IInteractionController controller in controllers)
                    if (controller.IsVisible)
                        return true;
                return false;
            }
        }

        public bool IsActivated
        {
            get
            {
                foreach (IInteractionController controller in controllers)
                    if (controller.IsActivated)
                        return true;
                return false;
            }
        }

        public InteractionArea FocusedInteractionArea
        {
            // focusedController is set only when an interaction is routed, so this is null until
            // the first one. Reset does not clear it.
            get { return focusedController == null ? null : focusedController.FocusedInteractionArea; }
        }

        public void UpdateInteractionAreas(ImageViewer viewer)
        {
            foreach (IInteractionController controller in controllers)
                controller.UpdateInteractionAreas(viewer);
        }

        /// <summary>
        /// Gives the interaction to the controller that holds its area.
        /// </summary>
        public void OnInteraction(InteractionEventArgs args)
        {
            foreach (IInteractionController controller in controllers)
            {
                // The first controller that lists the area gets the interaction. An area that no
                // controller lists is ignored, and the focus stays as it was.
                if (controller.InteractionAreas.Contains(args.Area))
                {
                    focusedController = controller;
                    controller.OnInteraction(args);
                    return;
                }
            }
        }

        public void Reset()
        {
            foreach (IInteractionController controller in controllers)
                controller.Reset();
        }

        public void OnActivate(UserInteractionVisualTool visualTool)
        {
            foreach (IInteractionController controller in controllers)
                controller.OnActivate(visualTool);
        }

        public void OnDeactivate(UserInteractionVisualTool visualTool)
        {
            foreach (IInteractionController controller in controllers)
                controller.OnDeactivate(visualTool);
        }

        /// <summary>
        /// Re-raising with this as the sender lets listeners treat the composite as one controller.
        /// </summary>
        void controller_Interaction(object sender, InteractionEventArgs e)
        {
            if (Interaction != null)
                Interaction(this, e);
        }

        void controller_InteractionFinished(object sender, InteractionEventArgs e)
        {
            if (InteractionFinished != null)
                InteractionFinished(this, e);
        }

        public event EventHandler<InteractionEventArgs> Interaction;

        public event EventHandler<InteractionEventArgs> InteractionFinished;
    }

    /// <summary>
    /// The composite controller of one interactive object: it is visible while its object is.
    /// </summary>
    public class CompositeInteractionController<T> : CompositeInteractionController where T : IInteractiveObject
    {
        T interactiveObject;

        public CompositeInteractionController(T interactiveObject, params IInteractionController[] controllers)
            : base(controllers)
        {
            this.interactiveObject = interactiveObject;
        }

        /// <summary>
        /// Visibility follows the object alone, not the children.
        /// </summary>
        public override bool IsVisible
        {
            get { return interactiveObject.IsVisible; }
        }
    }
}
