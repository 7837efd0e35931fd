/*
 * Lets one command object drive a handler, an image and an enabled state for up to three tool
 * strip items: menu, toolbar and context menu. A Command hooks its handler to the Click of each
 * item it was given, and pushes Image and Enabled changes to all of them. A Commands list holds
 * commands, one per name. On every Application.Idle it calls each command's update handler, so
 * that handler can refresh Enabled or Image from the current state. CommandEventArgs carries the
 * command to that handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace NETCommon.UI.Utils
{
    public class Commands
    {
        List<Command> commands;

        public Commands()
        {
            commands = new List<Command>();
            // Idle fires on the UI thread whenever the message queue runs empty, so update
            // handlers run often and should be quick.
            Application.Idle += (a, c) => 
            {
                foreach (Command command in commands)
                {
                    if (command.updateHandler != null)
                    {
                        // An exception from one update handler is swallowed, so the remaining
                        // commands still get their update.
                        try
                        {
                            // Both the sender and the args carry the same command.
                            command.updateHandler(command, new CommandEventArgs(command));
                        }

                        catch { }
                    }
                
                }
            };
        }

        public void Add(Command command)
        {
            // Contains uses Command.Equals, which compares names, so a second command with an
            // existing name is ignored and the first one is kept.
            if (!commands.Contains(command)) commands.Add(command);
        }
    }
    
    
    public class CommandEventArgs:EventArgs
    {
        Command command;
        public CommandEventArgs(Command command)
            : base()
        {
            this.command = command;
        }

        public CommandEventArgs()
            : this(null)
        {
        }

        public Command Command { get { return command; } }

    
    }

    public class Command: IEquatable<Command>
    {
        /// <summary>
        /// Builds a new three-slot array on each call, in the order toolbar, menu, context menu.
        /// Slots for missing items are null, so every loop over it checks for null.
        /// </summary>
        ToolStripItem[] Items { get { return new List<ToolStripItem>{ toolStripItem, menuStripItem, ctxMenuStripItem}.ToArray(); } }

        ToolStripItem toolStripItem = null;
        ToolStripItem menuStripItem = null;
        ToolStripItem ctxMenuStripItem = null;

        string commandName = "";
        Image image = null;
       
        EventHandler handler = null;
        /// <summary>
        /// Internal so that Commands can call it on Idle; it may be null, and then that command
        /// gets no updates.
        /// </summary>
        internal EventHandler<CommandEventArgs> updateHandler = null;

        /// <summary>
        /// The constructors do not push this to the items, so items keep their own Enabled value
        /// until the Enabled setter runs.
        /// </summary>
        bool enabled = false;

        /// <summary>
        /// Sets only the name: no handler, items or image.
        /// </summary>
        internal Command(string commandName)
        {
            this.commandName = commandName;
        }


        public Command()
        {
            
        }

        public Command(string commandName, EventHandler handler,
            EventHandler<CommandEventArgs> updateHandler,
            ToolStripItem menuStripItem, ToolStripItem toolStripItem, 
            ToolStripItem ctxMenuStripItem, Image image)
        {
            // A null or empty name and a null handler are rejected with ArgumentNullException. The
            // update handler, the items and the image may all be null.
            if (commandName == null || commandName == "") throw new ArgumentNullException("commandName");
            if (handler == null) throw new ArgumentNullException("handler");
            
            this.commandName = commandName;
            this.menuStripItem = menuStripItem;
            this.toolStripItem = toolStripItem;
            this.ctxMenuStripItem = ctxMenuStripItem;

            // An image passed in wins. Otherwise the first item with an image is used, in toolbar,
            // menu, context-menu order. For example, with no toolbar item and a menu item that has
            // an icon, the menu icon is taken.
            if ((this.image = image) == null)
            {
                foreach (ToolStripItem item in Items)
                    if (item != null && item.Image != null)
                    {
                        this.image = item.Image;
                        break;
                    }
            }

            // Runs through the setter so the chosen image, or null if none was found, is copied to
            // every item, and all items then look alike.
            Image = this.image;
            this.handler = handler;
            this.updateHandler = updateHandler;

            // Each item's Click calls the handler with the command as sender rather than the
            // clicked item, so one handler serves all three items.
            foreach (ToolStripItem item in Items)
                if (item != null)
                    item.Click += (sender, e) => { handler(this, e); };

        }

        /// <summary>
        /// The shorter overloads pass null for the items and image they do not take.
        /// </summary>
        public Command(string commandName, EventHandler handler, 
            EventHandler<CommandEventArgs> updateHandler, ToolStripItem menuStripItem)
            : this(commandName, handler, updateHandler, menuStripItem, null, null, null)
        {
        }

        public Command(string commandName, EventHandler handler, 
            EventHandler<CommandEventArgs> updateHandler, ToolStripItem menuStripItem, Image image)
            : this(commandName, handler, updateHandler, menuStripItem, null, null, image)
        {
        }

        public Command(string commandName, EventHandler handler, 
            EventHandler<CommandEventArgs> updateHandler, ToolStripItem menuStripItem, ToolStripItem toolStripItem)
            : this(commandName, handler, updateHandler, menuStripItem, toolStripItem, null, null)
        {
        }

        public Command(string commandName, EventHandler handler, 
            EventHandler<CommandEventArgs> updateHandler, ToolStripItem menuStripItem, ToolStripItem toolStripItem, 
            Image image)
            : this(commandName, handler, updateHandler, menuStripItem, toolStripItem, null, image)
        {
        }
       
        public Command(string commandName, EventHandler handler,
            EventHandler<CommandEventArgs> updateHandler, ToolStripItem menuStripItem, ToolStripItem toolStripItem, ToolStripItem ctxMenuItem)
            : this(commandName, handler, updateHandler, menuStripItem, toolStripItem, ctxMenuItem, null)
        {
        }

        public Image Image { 
            get { return image; } 
            set 
            { 
                image = value;
                // An item's own image is overwritten each time this is set.
                foreach (ToolStripItem item in Items)
                    if (item != null) item.Image = image;
            } 
        }
        public string CommandName { get { return commandName; } }

        public bool Enabled { 
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (ToolStripItem item in Items)
                    if (item != null) item.Enabled = enabled;

            }
        }

        public bool Equals(Command other)
        {
            // Commands are equal when their names match exactly, case included; handlers and items
            // are not compared.
            return other != null && other.commandName == commandName;
        }

        public override string ToString()
        {
            return commandName;
        }
        
    }


}
