/*
 * Tracks status, page count and current page; IncreaseStatusId raises StatusId by one but never
 * above 3.
 */
namespace BarcodeOCR.Contracts.Models
{
    public class StatusInformation
    {
        public int StatusId { get; set; }
        public int PageCount { get; set; }
        public int CurrentPage { get; set; }

        public void IncreaseStatusId()
        {
            if (this.StatusId < 3)
                ++this.StatusId;
        }
    }
}
