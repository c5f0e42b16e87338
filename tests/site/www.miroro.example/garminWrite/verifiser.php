<html xmlns="http://www.w3.org/1999/xhtml">
<!-- Test data: the licence check's answer for an accepted subscriber, the page where the plug-in writes the data. -->
<head><title>Miroro</title></head>
<body><div id="garminDisplay" data-file="fotoboks.gpi"></div></body>
</html>
