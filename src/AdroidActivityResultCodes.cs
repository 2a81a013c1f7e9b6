/* 결과핸드러로 넘어오는 Result Code들 */
public enum AdroidActivityResultCodes
{
    /// <summary>
    /// These match Android's activity result codes: OK is -1, canceled is 0, and custom results
    /// start at 1.
    /// </summary>
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
}
