/*
 * The query request fields plus order details, all strings, so an amount such as 12.34 is
 * serialized exactly as given.
 */
namespace com.caltazo.entity
{
    public class OrderEntity : QueryEntity
    {
        public string ReceiverId { get; set; }
        public string Amount { get; set; }
        public string Currency { get; set; }
        public string Remark { get; set; }
        public string NotifyUrl { get; set; }
        public string DeputeMark { get; set; }
    }
}
