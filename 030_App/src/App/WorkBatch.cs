/*
 * Pairs an array of image file blocks with an array of block indices, a done flag and an
 * auto-reset wait handle that starts unsignaled.
 */
namespace App
{
    using System.Threading;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    internal class WorkBatch
    {
        private ImageFileBlock[] blocks;
        private int[] blockIndices;
        private bool isDone;
        private EventWaitHandle waitHandle;

        internal WorkBatch(ImageFileBlock[] blocks, int[] blockIndices)
        {
            this.blocks = blocks;
            this.blockIndices = blockIndices;
            // With AutoReset, each Set releases a single waiting thread, and the handle then
            // returns to unsignaled.
            this.waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        }


    }
}
