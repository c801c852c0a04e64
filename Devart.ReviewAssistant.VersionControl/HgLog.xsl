# Mercurial style file (a map file, despite its name) that HgConnection passes with --style: it
# prints the log as the XML that HgConnection.ParseLogXmlText reads, with the changed files in
# <extra>: A added, M modified, R removed.
docheader = '<?xml version="1.0"?>\n<log>\n'
docfooter = '</log>\n'
changeset = '<logentry revision="{rev}" node="{node}">\n{parents % parent}<author>{author|xmlescape}</author>\n<date>{date|rfc3339date}</date>\n<branch>{branch|xmlescape}</branch>\n<msg>{desc|xmlescape}</msg>\n<extra>\n{file_adds % added}{file_mods % modified}{file_dels % removed}</extra>\n</logentry>\n'
parent = '<parent node="{node}" />\n'
added = '<path action="A">{file|xmlescape}</path>\n'
modified = '<path action="M">{file|xmlescape}</path>\n'
removed = '<path action="R">{file|xmlescape}</path>\n'
