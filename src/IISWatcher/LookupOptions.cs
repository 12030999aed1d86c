namespace IISWatcher
{
 /// <summary>
 /// LookupValue 的字符检查：不含--不许含非法字符，长度不超过10个字符。
 /// </summary>
 public enum CharacterCheck
 {
  不限,
  /// <summary>
  /// Rejects ' " ; &lt; &gt; and values longer than 10 characters.
  /// </summary>
  不含
 }
 /// <summary>
 /// LookupValue 的必填检查：必填项--值不能为空。
 /// </summary>
 public enum RequiredCheck
 {
  选填项,
  必填项
 }
}
