/// <summary>
/// 빌드 플랫폼 (인앱 결제 경로 선택)
/// </summary>
public enum ePlatform
{
    ANDROID,
    IOS,
    ONE_STORE,
    EDITOR,
}
