/*
 * Names circuit states and request content types, with Closed and FormUrlEncoded as zero defaults.
 */
namespace Common {
public enum CircuitState
{
    Closed = 0,
    Open = 1
}
public enum ContentType
{
    FormUrlEncoded = 0,
    Json = 1,
    Xml = 2,
    Text = 3,
    MultipartFormData = 4,
    Binary = 5,
    SoapXml = 6,
    GraphQL = 7,
}
}
