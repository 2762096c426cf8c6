/// <summary>
/// Custom types take 11 to 20, so 7 to 10 are unassigned.
/// </summary>
public enum AccountType {
    // 游客账号
    ANONYMOUS = 0,
    // 注册账号
    REGISTERED = 1,
    // 新浪微博
    SINA_WEIBO = 2,
    // QQ
    QQ = 3,
    // 腾讯微博
    QQ_WEIBO = 4,
    // 91账号
    ND91 = 5,
    // 微信
    WEIXIN = 6,
    // 自定义账号类型1-10
    TYPE1 = 11,
    TYPE2 = 12,
    TYPE3 = 13,
    TYPE4 = 14,
    TYPE5 = 15,
    TYPE6 = 16,
    TYPE7 = 17,
    TYPE8 = 18,
    TYPE9 = 19,
    TYPE10 = 20,
}

public enum Gender {
    // 保密
    UNKNOW = 0,
    // 男
    MALE = 1,
    // 女
    FEMALE = 2
}
