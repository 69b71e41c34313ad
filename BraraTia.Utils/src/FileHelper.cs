using System;
using System.IO;
using System.Management;
using System.Net.Sockets ;
using System.Text;		
namespace BraraTia.Utils
{ 
	/// <summary>
	/// FileHelper 的摘要说明。
	/// </summary>
	public sealed class FileHelper
	{
		private FileHelper(){}
		/// <summary>
		/// 去掉文件的只读属性
		/// </summary>
		public static void ChangeFileAttributesToWritable(string filePath)
		{
			// A missing file is silently ignored rather than raising an error.
			if(!File.Exists(filePath))
			{
				return ; 
			}
			//获取文件当前的属性
			FileAttributes attrs = File.GetAttributes(filePath) ;
			// OR-ing in ReadOnly leaves the value unchanged only when the flag is already set, so
			// the equality below tests for read-only.
			FileAttributes newAttrs = attrs | FileAttributes.ReadOnly ;
			if(newAttrs == attrs)
			{
				//去掉 只读属性
				attrs = attrs ^ FileAttributes.ReadOnly ;
				File.SetAttributes(filePath,attrs); 
			} 
		}
		/// <summary>
		/// 判断文件是否为只读
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public static bool IsFileReadOnly(string filePath)
		{
			// A missing file reports false, the same as a writable one.
			if(!File.Exists(filePath))
			{
				return false ; 
			}
			//获取文件当前的属性
			FileAttributes attrs = File.GetAttributes(filePath) ;
			FileAttributes newAttrs = attrs | FileAttributes.ReadOnly ;
			if(newAttrs == attrs)
			{
				return true ;  
			} 
			return false ;
		}
		/// <summary>
		/// 创建一个文本文件
		/// </summary>
		/// <param name="FileName">文件名 带简径</param>
		/// <param name="Content">内容</param>
		public static void CreateTextFile(string FileName, string Content)
		{
			// Encoding.Default is the system ANSI code page, so output depends on the machine's
			// locale.
			CreateTextFile(FileName, Content, System.Text.Encoding.Default);
		}
		/// <summary>
		/// 创建一个文本文件
		/// </summary>
		/// <param name="FileName">文件名</param>
		/// <param name="Content">内容</param>
		/// <param name="EncodeMode">编码方式</param>
		public static void CreateTextFile(string FileName, string Content,Encoding EncodeMode)
		{

			//设置编码方式为EncodeMode
			StreamWriter sw = new StreamWriter(FileName, false, EncodeMode);
			//写入要保存的Content
			sw.Write(Content);
			//关闭流
			sw.Close();
			//释放资源
			sw = null;
		}
		/// <summary>
		/// 拷贝文件或文件夹
		/// </summary>
		/// <param name="srcPath">源路径</param>
		/// <param name="targetPath">目标路径</param>
		public static void xCopy(string srcPath,string targetPath)
		{
			// Throws on an empty targetPath because index -1 is read.
			if(targetPath[targetPath.Length - 1] != Path.DirectorySeparatorChar)
			{
				targetPath += Path.DirectorySeparatorChar ; 
			}
			if(!Directory.Exists(targetPath))
			{
				Directory.CreateDirectory(targetPath);
			}
			// Entries are taken from srcPath itself, so the source folder's contents, not the
			// folder, land under targetPath.
			string[] files = Directory.GetFileSystemEntries(srcPath); 
			foreach(string element in files)
			{
				if(Directory.Exists(element))
				{
					xCopy(element,targetPath + Path.GetFileName(element)) ;
				}
				else
				{ 
					string destfile = targetPath + Path.GetFileName(element) ;
					if(File.Exists(destfile))
					{
						FileInfo destFileInfo = new FileInfo(destfile) ;
						// Resetting to Normal first lets a read-only destination be deleted; a
						// failed delete is ignored because File.Copy below overwrites anyway.
						File.SetAttributes(destfile, FileAttributes.Normal) ;
						try
						{
							File.Delete(destfile) ; 
						}
						catch
						{}
					} 
					File.Copy(element,destfile,true) ;
                
				} 
			} 
		}
		/// <summary>
		/// 移动一个文件
		/// </summary>
		/// <param name="source">源地址</param>
		/// <param name="target">目标地址</param>
		public static void MoveFile(string source, string target)
		{
			if(!File.Exists(source))
			{
				return ;
			}
			// When target is an existing folder the file keeps its own name inside it, e.g.
			// "C:\a.txt" to "D:\out" becomes "D:\out\a.txt".
			if(Directory.Exists(target))
			{
				target = target + "\\" + Path.GetFileName(source) ;
			}
			else
			{
				string targetDir = Path.GetDirectoryName(target) ;
				if(!string.IsNullOrEmpty(targetDir) && !Directory.Exists(targetDir))
				{
					Directory.CreateDirectory(targetDir);
				}
			}
			// An existing target is never replaced; the call then does nothing and reports
			// nothing.
			if(!File.Exists(target))
			{
				File.Move(source,target) ;
			}
		}
		/// <summary>
		/// 复制文件
		/// </summary>
		/// <param name="source">源地址</param>
		/// <param name="target">目标地址</param>
		public static void CopyFile(string source, string target)
		{
			if(!File.Exists(source))
			{
				return ;
			}
			if(Directory.Exists(target))
			{
				target = target + "\\" + Path.GetFileName(source) ;
			}
			else
			{
				string targetDir = Path.GetDirectoryName(target) ;
				if(!string.IsNullOrEmpty(targetDir) && !Directory.Exists(targetDir))
				{
					Directory.CreateDirectory(targetDir);
				}
			}
			// Because of this check the overwrite flag below never takes effect; an existing
			// target is left unchanged.
			if(!File.Exists(target))
			{
				File.Copy(source,target,true) ;
			}
		}

		/// <summary>
		/// 获取目录总大小
		/// </summary>
		/// <param name="dirPath"></param>
		/// <returns></returns>
		public static long GetDirectoryLength(string dirPath)
		{
			
			if(!Directory.Exists(dirPath))
			{
				return 0 ;
			}
			long len = 0;
			DirectoryInfo di = new DirectoryInfo(dirPath);
			// Sums only file lengths, recursing into every subfolder; folders add nothing
			// themselves.
			foreach(FileInfo fi in di.GetFiles()) 
			{
				len += fi.Length;		
			}
			DirectoryInfo[] dis = di.GetDirectories();
			if(dis.Length > 0) 
			{
				for(int i = 0; i < dis.Length; i++) 
				{
					len += GetDirectoryLength(dis[i].FullName);
				}
			} 
			return len;
		}
		/// <summary>
		/// 删除某个文件夹及其子文件夹内的所有文件(可选择是否删除文件夹)
		/// </summary>
		/// <param name=”dirPath“>被删除的文件夹目录</param>
		/// <param name=”deleteDirectory“>是否删除文件夹 false则保留文件夹本身</param>
		/// <returns>被删除的文件数目，如果失败，则为0</returns>
		public static int DeleteFiles(string dirPath, bool deleteDirectory)
		{
            // dirPath itself is never deleted, even when deleteDirectory is true; only its
            // subfolders are.
            if (!Directory.Exists(dirPath))
            {
                return 0 ;
            }
			int fileCount = 0 ;
			DirectoryInfo dir = new DirectoryInfo(dirPath);
			foreach(FileInfo file in dir.GetFiles())
			{
				// Any read-only file makes File.Delete throw, ending the whole walk part way with
				// files already removed.
				File.Delete(file.FullName) ;
				fileCount ++ ;
			}
			DirectoryInfo[] dirs = dir.GetDirectories();
			if(dirs.Length > 0) 
			{
				for(int i = 0; i < dirs.Length; i++) 
				{
					// Subfolders are emptied before removal because Directory.Delete without
					// recursion fails on a non-empty folder.
					fileCount += DeleteFiles(dirs[i].FullName, deleteDirectory);
					if(deleteDirectory)
					{
						Directory.Delete(dirs[i].FullName);
					}
				}
			} 
			return fileCount ; 
		}
		/// <summary>
		/// 获取当前进程执行路径
		/// </summary>
		/// <returns></returns>
		public static string CurrentProcessDirectory
		{
			get
			{
				// The program's own path, without the arguments that follow it on the command line.
				string path = Environment.GetCommandLineArgs()[0] ;
				path = path.Replace("\"","") ;
				path = System.IO.Path.GetDirectoryName(path) ;
				if(!path.EndsWith("\\"))
				{
					path += "\\" ;
				}
				return path ; 
                
			} 
		}
		/// <summary>
		/// 将文件移动到回收站
		/// </summary>
		/// <param name="FileName">相对路径或绝对路径</param>
		/// <returns>没有出错时反回TRUE,出错则FALSE</returns>
		public static bool MoveToRecycle(string FileName)
		{
			if(!File.Exists(FileName))
				return false ;
			// SHFILEOPSTRUCT结构类型
			Api.ShellFile MyStru = new Api.ShellFile();

			// wFunc 3 is FO_DELETE; with FOF_ALLOWUNDO the delete goes to the recycle bin instead
			// of being permanent.
			MyStru.wFunc = 3;
			// SHFileOperation expects pFrom to end in a double null; the marshalled string
			// supplies the second terminator.
			MyStru.pFrom = FileName + "\0";
			MyStru.pTo   = "";
			MyStru.fFlags= 0x40;//FOF_ALLOWUNDO;

			//LPSHFILEOPSTRUCT
			return ( Api.SHFileOperationA(ref MyStru) == 0 ? true : false);
		}
		/// <summary>
		/// 获取目录下文件总数
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static int GetFilesCount(string path)
		{
			if(!Directory.Exists(path))
			{
				return 0 ;
			}
			int count=0;
			// Counts files only; folders are recursed into, not counted.
			string[]files=Directory.GetFileSystemEntries(path);
			foreach(string file in files)
			{
				if (Directory.Exists(file)) 
				{ 
					count+=GetFilesCount(file); 
				} 
				else 
				{ 
					count++; 
				} 
			} 
			return count; 
		}
		/// <summary>
		/// 获取文件的短路径
		/// </summary>
		/// <param name="LongPath"></param>
		/// <returns></returns>
		public static string GetShortPath(string LongPath)
		{
			StringBuilder FilePath = new StringBuilder(256);     
			// The result of the call is ignored; on failure or a path over 256 characters the
			// buffer stays empty and "" is returned.
			Api.GetShortPathName(LongPath,FilePath,256);
			return FilePath.ToString();
		}
		/// <summary> 
		/// 获取文件字节流数据
		/// </summary> 
		/// <param name="fileName"></param> 
		/// <returns></returns> 
		public static byte[] GetFileBytes(string fileName)
		{
			FileStream pFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			BinaryReader r = new BinaryReader(pFileStream); 
			// The cast to int limits this to files under 2 GB.
			byte[] _Buffer = r.ReadBytes((int)pFileStream.Length); 
			r.Close();
			pFileStream.Close();
			return _Buffer;
		}
		/// <summary>
		/// 比较两个文件流在指定位置上的字节是否相同
		/// </summary>
		/// <param name="fs1">文件流1</param>
		/// <param name="fs2">文件流2</param>
		/// <param name="pos">比较的位置</param>
		/// <returns>相同返回true，不相同返回false</returns>
		private static bool CompareFileByte(FileStream fs1,FileStream fs2,int pos)
		{
			fs1.Seek(pos,SeekOrigin.Begin);
			fs2.Seek(pos,SeekOrigin.Begin);
			if(fs1.ReadByte() == fs2.ReadByte())
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 比较两个文件是否相同
		/// </summary>
		/// <param name="file1">文件1 绝对路径</param>
		/// <param name="file2">文件2 绝对路径</param>
		/// <returns>相同则反回true，不相同则返回false ，出错也反回false</returns>
		public static bool IsSameFile(string file1,string file2)
		{
			// Only identical path strings short-cut; two spellings of one path open the file
			// twice.
			if(file1 == file2)
			{
				return true;
			}
			FileStream fs1=null;
			FileStream fs2=null;
			try
			{

				// The files are opened for reading only, which a read-only file or one that is
				// open for reading elsewhere allows. Another failure escapes, and only the streams
				// are closed.
				fs1 = new FileStream(file1,FileMode.Open,FileAccess.Read);
				fs2 = new FileStream(file2,FileMode.Open,FileAccess.Read);
				//先比较文件的大小
				if(fs1.Length == fs2.Length)
				{
					// Two empty files of equal length count as identical without reading.
					if(fs1.Length == 0)
					{
						return true ; 
					}
					//比较第一个字节
					if(CompareFileByte(fs1,fs2,0) == true)
					{
						//比较最后一个字节
						if(CompareFileByte(fs1,fs2,(int) fs1.Length-1) == true)
						{

							Random seedRandom = new Random();
							int seed = seedRandom.Next(1,100) * System.Environment.TickCount;
							//只比较200个字节，那是为提高速度
							Random r = new Random(seed);
							// For lengths 1 and 2 the first and last bytes already cover every
							// byte.
							if(fs1.Length > 2)
							{
								// Positions come from 1 to Length-3, so the first and last bytes
								// already compared are excluded.
								int b = r.Next(1,(int)fs1.Length-2);//随机抽取一个字节
								if ( CompareFileByte(fs1,fs2,b) == true)
								{
									for(int i=0;i<200;i++)
									{
										// This samples about 201 bytes, not the whole file, so
										// files differing elsewhere can still be reported as the
										// same.
										seed = (i+1) * seedRandom.Next(1,100)*System.Environment.TickCount;
										r = new Random(seed);
										b = r.Next(1,(int)fs1.Length-2);
										if(CompareFileByte(fs1,fs2,b) == false)//如果各自随机抽取的字节里发现某一个字节不相同,则此判断此文件不是同一文件
										{
											//发现了不相同的字节，返回false
											return false;
										}
									}
									return true;
								}
								return false;
							}
							return true;
						}
						return false;
					}
					return false;
				}
				return false;
			}
			finally
			{
				if(fs1 != null)
				{
					fs1.Close();
				}
				if(fs2 != null)
				{
					fs2.Close();
				}
			}
		}

	}
}
