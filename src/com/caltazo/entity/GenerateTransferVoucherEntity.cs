/*
 * The query request fields plus the OrderId of an existing order.
 */
namespace com.caltazo.entity
{
    public class GenerateTransferVoucherEntity : QueryEntity
    {
        public string OrderId { get; set; }
    }
}
