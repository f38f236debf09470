/*
 * Wraps one value with an error flag, message, code and resource id. The constructor stores the
 * value as given, even null.
 */
namespace Quanefen.Acta.DocumasterModels
{
    public class DMServiceResponse<T>
    {
        public string ErrorMessage { get; set; }

        public bool HasError { get; set; }

        public T ResponseValue;

        public int ErrorCode { get; set; }

        public string ErrorMessageResId { get; set; }

        public DMServiceResponse(T t)
        {
            ResponseValue = t;
        }
    }

}
