/*
 * Names hash algorithms and HTTP verbs, with MD5 and GET as zero defaults.
 */
namespace Common.Enums {
public enum HashAlgorithmType
{
    MD5 = 0,
    SHA1 = 1,
    SHA256 = 2,
    SHA512 = 3
}
public enum HttpMethodEnums
{
    GET,
    POST,
    PUT,
    DELETE,
    PATCH
}
}
