namespace VeridisBiometrics_Demo
{
    /// <summary>
    /// The number of each finger is its finger_id in Demo_DataBase.
    /// </summary>
    public enum FingerId
    {
        Unknown = 0,
        RightThumb = 1,
        RightIndex = 2,
        RightMiddle = 3,
        RightRing = 4,
        RightLittle = 5,
        LeftThumb = 6,
        LeftIndex = 7,
        LeftMiddle = 8,
        LeftRing = 9,
        LeftLittle = 10
    }
}
