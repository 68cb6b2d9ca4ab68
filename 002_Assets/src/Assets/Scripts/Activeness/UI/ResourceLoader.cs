// Loader of assets under Resources; named by DlgGrade (as Res), which uses none of its members.
public static class ResourceLoader
{
}
