/// <summary>
/// 分类数据（数据浏览器中的文件夹）
/// </summary>
public class ClassifyData : ObjectData
{
    public ClassifyData()
    {
        name = "新建分类";
    }
}
