/// <summary>
/// 变量名：设置变量函数的参数类型，编辑器中输入变量名
/// </summary>
public class VariableName
{
    public string value;
}
