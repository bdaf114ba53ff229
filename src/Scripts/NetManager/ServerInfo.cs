/*
 * ServerInfo holds a server address and port. JsonTI is a general message payload whose many
 * optional fields are filled as a given request or reply needs. GetGameFileOptions carries the
 * path, index, count and sort of a file search.
 */
using UnityEngine;

public class ServerInfo
{
    public ServerInfo()
    {

    }

    public string ip;
    public int port;

}

public class JsonTI
{
    public WorldRecordInfo wri;
    public ServerGameInfo sgi;
    public UnitRECInfo uri;
    public UnitRECInfo[] uris;
    public UserInfo userInfo;
    public string userID;
    public ClearanceInfo ci;
    public GameFileFindInfo gffi;
    public float ver;
    public GamePlatform gp;

    public int id;
    public int count;
    public string type;
    public string url;
    public string label;
    public string content;
    public float value;
    public string[] contents;
    public GameFileInfoArray gfia;
    public GameDirectoryInfoArray gdia;
    public GameFileInfo gfi;
    public GameInfoData gid;
    public FileTransferInfo fti;
    public RankingList rl;

    public CustomPassingData cpd;
    public GameArchive.ServerSaveData ssd;
    public GameArchive.ServerSaveDataArray ssda;
    public ServerInfo si;

    public GetGameFileOptions ggfo;
    public UI_GameFielSelectPanel.ServerClassificationInfo[] scis;
    public JsonTI()
    {

    }
    /// <summary>
    /// A message counts as an error only when content is exactly "X".
    /// </summary>
    public bool IsError()
    {
        return content == "X";
    }
    public string GetErrorText()
    {
        return string.Empty;
    }
    public class GetGameFileOptions
    {
        public GetGameFileOptions()
        {

        }
        public string path;//搜索文件的本质原因是为了获取文件的目录路径（DirectoryPath）

        public int index;
        public int count;
        public string sort;
    }
}
