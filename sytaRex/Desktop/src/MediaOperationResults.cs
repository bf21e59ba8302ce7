namespace sytaRex.Desktop;

/// <summary>封面读取只返回界面需要的状态和地址，缩略图图片内容始终由 Store 管理。</summary>
public sealed record MediaThumbnailResult(bool Ready, bool Failed, string Src);

/// <summary>缩略图任务只返回需要轻量更新的条目和数据存储地址。</summary>
public sealed record MediaThumbnailReady(long ProfileId, string ThumbnailKey);
